/*
 * Plain mutable settings record with no behaviour, in which group index, location and installed
 * pattern each sit beside a separate boolean Any flag.
 */
namespace SyreVo.Worker.EvriZa.Services.Conf
{
    internal class AlertStatusIdentifierModel
    {
        public bool ColorModelAlert { get; set; }
        public int SeverityLevel { get; set; }
        public int TrainingLevel { get; set; }

        public int Group { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from zero.
        /// </summary>
        public int? GroupIndex { get; set; }
        public bool AnyGroupIndex { get; set; }

        public int Location { get; set; }
        public bool AnyLocation { get; set; }

        public int Code { get; set; }
        public string StatusIdentifier { get; set; }

        public int Category { get; set; }

        public int? InstalledPattern { get; set; }
        public bool AnyInstalledPattern { get; set; }
    }
}
