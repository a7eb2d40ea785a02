/*
 * Builds SQL text for the quoted "Version" table, with rows keyed by version_id, by interpolating
 * the integer arguments straight into the strings. The first query uses a Firebird EXECUTE BLOCK
 * that checks rdb$relations, so it returns NULL instead of failing when the table has not been
 * created yet.
 */
namespace OBROVIK.DataAccess.DbManager
{
    internal static partial class DbManagerQueries
    {
        /// <summary>
        /// Get DataBase version query.
        /// </summary>
        internal static string GetVersionIfExistsQuery(int versionId) => $@"EXECUTE BLOCK
                        RETURNS (version INT)
                      AS
                      BEGIN
                        IF(EXISTS (SELECT 1 FROM rdb$relations WHERE rdb$relation_name = 'Version')) 
                        THEN
                            EXECUTE STATEMENT
                                'SELECT ""version_number""
                                    FROM ""Version""
                                    WHERE ""version_id"" = {versionId}'
                                    INTO :version;
                        ELSE version = NULL;
                        SUSPEND;
                      END";

        /// <summary>
        /// Unlike the query above, this one fails if the "Version" table does not exist.
        /// </summary>
        internal static string GetVersionQuery(int versionId) => $@"SELECT ""version_number""
                      FROM ""Version""
                      WHERE ""version_id"" = {versionId};";

        /// <summary>
        /// Adds a new row; the update query below changes the number of an existing row with the
        /// same id.
        /// </summary>
        internal static string GetAddDbVersionQuery(int versionId, int version) => $@"INSERT INTO ""Version""
                      (""version_id"", ""version_number"")
                      VALUES ({versionId}, {version});";

        internal static string GetUpdateDbVersionQuery(int versionId, int version) => $@"UPDATE ""Version""
                      SET ""version_number"" = {version}
                      WHERE ""version_id"" = {versionId};";
    }
}
