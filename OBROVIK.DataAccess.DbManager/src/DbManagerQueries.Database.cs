/*
 * Builds administration SQL as plain strings, nearly all of it for SQL Server and one statement
 * for Firebird. Database names and user ids are spliced into the text rather than bound as
 * parameters, so each goes through the escape helper that fits its place: EscapeSqlLiteral inside
 * N'...' or '...' literals, EscapeSqlIdentifier inside [...] names. The drop query backs the
 * database up into the folder of its data file, drops it, restores the backup as the name plus
 * _corrupted_ and the current date and time as fourteen digits (yyyymmddhhmiss), and selects that
 * new name, or an empty string when no such database exists.
 */
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;

namespace OBROVIK.DataAccess.DbManager
{
    internal static partial class DbManagerQueries
    {
        /// <summary>
        /// USE database query.
        /// </summary>
        internal static string GetUseMsSqlQuery(string databaseName) => $@"USE [{EscapeSqlIdentifier(databaseName)}]";

        /// <summary>
        /// Checking if database with specified name exists query.
        /// </summary>
        internal static string GetCheckingDatabaseMsSqlQuery(string databaseName) => 
                    $@"SELECT [name]
                      FROM [master].[dbo].[sysdatabases]
                      WHERE [name] = N'{EscapeSqlLiteral(databaseName)}'";

        /// <summary>
        /// Gets a value indicating whether the user has the specified SQL Server role.
        /// </summary>
        internal static string GetCheckDatabaseUserMsSqlQuery(string userId) =>
            $@"SELECT IIF(IS_SRVROLEMEMBER ('dbcreator', N'{EscapeSqlLiteral(userId)}') = 1,
1,
(SELECT TOP 1 1 
FROM sys.database_role_members rm 
JOIN sys.database_principals r 
    ON rm.role_principal_id = r.principal_id
JOIN sys.database_principals m 
    ON rm.member_principal_id = m.principal_id
	WHERE 
	(r.name IN ('dbmanager') AND 
	m.name = N'{EscapeSqlLiteral(userId)}')));";

        /// <summary>
        /// Reset polling counts on application start query.
        /// </summary>
        internal static string OnStartupDbValuesUpdateFirebird() =>
            $@"UPDATE ""Device""
                    SET ""gw_counter_polling_count"" = 0,
	                    ""gw_consumable_polling_count"" = 0,
                        ""gw_alert_polling_count"" = 0;";

        /// <summary>
        /// The same reset as the Firebird query, for SQL Server: with no WHERE clause it zeroes the
        /// three polling counters of every Device row. Firebird quotes the names in double quotes,
        /// SQL Server in brackets, and the unqualified [Device] resolves in whatever database is
        /// current on the connection.
        /// </summary>
        internal static string OnStartupDbValuesUpdateMsSql() =>
            $@"UPDATE [Device] 
                    SET [gw_counter_polling_count] = 0,
                        [gw_consumable_polling_count] = 0,
                        [gw_alert_polling_count] = 0;";

        /// <summary>
        /// Update database name.
        /// </summary>
        internal static string GetUpdateDatabaseNameMsSqlQuery(string oldDbName, string newDbName) =>
            $@"USE [master];
                      
                      ALTER DATABASE [{EscapeSqlIdentifier(oldDbName)}]
                      SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
                      
                      ALTER DATABASE [{EscapeSqlIdentifier(oldDbName)}]
                      MODIFY Name = [{EscapeSqlIdentifier(newDbName)}];

                      ALTER DATABASE [{EscapeSqlIdentifier(newDbName)}]
                      MODIFY FILE (NAME=N'{EscapeSqlLiteral(oldDbName)}', NEWNAME=N'{EscapeSqlLiteral(newDbName)}')
                      
                      ALTER DATABASE [{EscapeSqlIdentifier(newDbName)}]
                      MODIFY FILE (NAME=N'{EscapeSqlLiteral(oldDbName)}_log', NEWNAME=N'{EscapeSqlLiteral(newDbName)}_log')
                      
                      ALTER DATABASE [{EscapeSqlIdentifier(newDbName)}]
                      SET MULTI_USER;";


        /// <summary>
        /// Drops OBROVIK database with creating a backup.
        /// All queries with comments /*...*/ should be redundant,
        /// but in case of wrong work of the above query, they can allow to get the state of DBs.
        /// WHERE request allows to delete a database only if it's empty, i.e.
        /// do not affect the correct databases if this change was made when this method
        /// executed mistakenly. Two queries below are not overloaded.
        /// </summary>
        internal static string GetDropDatabaseWithBackupMsSqlQuery(string databaseName) =>
            $@"USE [master];
                      
                      DECLARE @dbName VARCHAR(50); -- OBROVIK database name
                      SET @dbName = '{EscapeSqlLiteral(databaseName)}';
                      
                      IF (EXISTS(SELECT [name] FROM [dbo].[sysdatabases] WHERE ([name] = @dbName)))
                          BEGIN
                              DECLARE @dbLogName VARCHAR(256); -- OBROVIK database log file name
                              SET @dbLogName = CONCAT(@dbName, '_log');
                              
                              DECLARE @path VARCHAR(256); -- path to data and log file
                              SELECT @path = [physical_name] FROM [sys].[master_files] WHERE [database_id] = DB_ID(@dbName) AND [type_desc] = 'ROWS';
                              SET @path = REVERSE(RIGHT(REVERSE(@path), (LEN(@path) - CHARINDEX('\', REVERSE(@path), 1)) + 1));
                              
                              DECLARE @backupName VARCHAR(256); -- database backup name
                              SET @backupName = CONCAT(@dbName, '_corrupted_', REPLACE(REPLACE(REPLACE(CONVERT(varchar(20), GETDATE(), 120), ' ', ''), '-', ''), ':', ''));
                              
                              DECLARE @backupFullName VARCHAR(256); -- database backup file full name
                              SET @backupFullName = CONCAT(@path, @backupName, '.bak');
                              
                              DECLARE @backupDataFullName VARCHAR(256); -- database backup data file full name
                              SET @backupDataFullName = CONCAT(@path, @backupName, '.mdf');
                              
                              DECLARE @backupLogFullName VARCHAR(256); -- database backup log file full name
                              SET @backupLogFullName = CONCAT(@path, @backupName, '_log.ldf');
                              
                              BACKUP DATABASE @dbName
                              TO DISK = @backupFullName;
                              
                              ALTER DATABASE [{EscapeSqlIdentifier(databaseName)}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
                              DROP DATABASE [{EscapeSqlIdentifier(databaseName)}];
                              
                              RESTORE DATABASE @backupName
                              FROM  DISK = @backupFullName
                              WITH
                                 FILE = 1,
                                 MOVE @dbName TO @backupDataFullName,
                                 MOVE @dbLogName TO @backupLogFullName;
                      
                      		SELECT @backupName;
                          END
                      ELSE
                          BEGIN
                      	    SELECT ''
                          END;";

        /// <summary>
        /// A static field, not a method, reading every column and row of
        /// DeviceNotificationTmplEmail; its text has nothing to escape.
        /// </summary>
        internal static string GetDeviceNotificationTmplEmailMsSqlQuery = "SELECT * FROM [DeviceNotificationTmplEmail]";

        /// <summary>
        /// Doubles each single quote so the value stays one string literal: a'b becomes a''b, which
        /// SQL Server reads back as a'b. Null stays null and interpolates as empty text, giving
        /// N''.
        /// </summary>
        private static string EscapeSqlLiteral(string value) => value?.Replace("'", "''");

        /// <summary>
        /// Doubles each closing bracket, the only character T-SQL needs escaped inside [...]: a]b
        /// becomes [a]]b], which names the database a]b. The rename query uses this for the
        /// bracketed names and EscapeSqlLiteral for the logical file names, which appear as N'...'
        /// literals.
        /// </summary>
        private static string EscapeSqlIdentifier(string value) => value?.Replace("]", "]]");
    }
}
