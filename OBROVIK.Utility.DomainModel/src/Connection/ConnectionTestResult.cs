/*
 * Result of a connection test: its status, a description, the connection string and a suggestion.
 */
namespace OBROVIK.Utility.DomainModel.Connection
{
    public class ConnectionTestResult
    {
        public Status Status { get; set; }

        public string Description { get; set; }

        public string ConnectionString { get; set; }

        public string Suggestion { get; set; }
    }
}
