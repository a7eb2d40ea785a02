namespace Zenvivia.Printing
{
    /// <summary>The SNMP access of an audit processor to the printer it processes.</summary>
    public class PrinterConfigurationData
    {
        private readonly IPrinterManager manager;

        public PrinterConfigurationData(IPrinterManager manager)
        {
            this.manager = manager;
        }

        public int MaxIdleTimeSeconds { get; set; }

        public SnmpVariableWrapper Get(string oid)
        {
            return this.manager.GetFromIp(oid);
        }
    }
}
