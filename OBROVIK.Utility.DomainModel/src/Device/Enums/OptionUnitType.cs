/*
 * Input, output and scanner units are 0 to 2, each with a short alias of equal value.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum OptionUnitType
    {
        InputOptionUnit = 0,
        Input = 0,
        OutputOptionUnit = 1,
        Output = 1,
        ScannerOptionUnit = 2,
        Scanner = 2
    }
}
