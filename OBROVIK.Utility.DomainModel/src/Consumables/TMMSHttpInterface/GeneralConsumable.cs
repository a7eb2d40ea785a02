/*
 * One consumable's type, name, capacity and level; Colorant is nullable, so a consumable may have
 * no colour set.
 */
using OBROVIK.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum;

namespace OBROVIK.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class GeneralConsumable
    {
        public ConsumableType Type { get; set; }

        public string Name { get; set; }

        public int MaxCapacity { get; set; }

        public int Level { get; set; }

        public TonerColorant? Colorant { get; set; }
    }
}
