/*
 * Migration request pairing a location string, exposed as location, with a migration type exposed
 * as migration_type.
 */
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.GWSetup
{
    [DataContract(Name = "gwMigration")]
    public class GWMigration
    {
        [DataMember(Name = "location")]
        public string JavaGWLocation { get; set; }

        [DataMember(Name = "migration_type")]
        public GWMigrationType MigrationType { get; set; }
    }
}
