/*
 * Runs the troubleshooting utility as a separate dotnet process inside a temporary folder and
 * checks what it leaves on disk. Each test builds files under that folder with MakeFile, calls Run
 * with a switch (/a archive, /c copy the database, /d delete subfolders), then inspects the
 * result. Dispose removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Xunit;

namespace SyreVo.Tests.Troubleshooting
{
    public class TroubleshootingProgramTests : IDisposable
    {
        /// <summary>
        /// Created per test instance, since xUnit makes a new instance for each test; every path
        /// the tests build resolves under it.
        /// </summary>
        private readonly string _root = Directory.CreateTempSubdirectory("troubleshooting").FullName;

        public void Dispose() => Directory.Delete(_root, true);

        private string Run(params string[] args)
        {
            // The working directory is the temporary root, so relative paths the utility uses, as
            // in the /c test, land inside it.
            var info = new ProcessStartInfo("dotnet") { WorkingDirectory = _root, RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SyreVo.Utility.Troubleshooting.dll"));
            foreach (var arg in args) info.ArgumentList.Add(arg);
            using var process = Process.Start(info);
            // Standard output is read to the end before waiting, so a full pipe cannot block the
            // child while the test waits for it to exit.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        private string MakeFile(string relativePath, string text)
        {
            string path = Path.Combine(_root, relativePath);
            // Creates every missing parent folder, so nested paths such as tmp/b/c/two.txt need no
            // separate setup.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void Archive_ZipsEachSubfolderAndTheDatabaseFolder()
        {
            MakeFile("logs/Master/master.log", "master");
            MakeFile("logs/Replica/replica.log", "replica");
            MakeFile("logs/Database file/GWDB.FDB", "db");
            string zip = Path.Combine(_root, "out.zip");

            Run("/a", Path.Combine(_root, "logs"), zip);

            using var archive = ZipFile.Read(zip);
            // Directory entries are left out and names sorted, so the comparison does not depend
            // on the order the archive lists them in.
            var names = archive.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "Database file/GWDB.FDB", "Master/master.log", "Replica/replica.log" }, names);
            // Only the database folder's entry is encrypted; the log entries are stored plain.
            Assert.True(archive["Database file/GWDB.FDB"].UsesEncryption);
            Assert.False(archive["Master/master.log"].UsesEncryption);
        }

        [Fact]
        public void CopyDatabase_ReplacesTheBackupFolderContent()
        {
            MakeFile("database/Firebird/GWDB.FDB", "current");
            string stale = MakeFile("backup/Database file/old.txt", "old");

            // No paths are given: the utility works from database/Firebird and backup/Database
            // file under the working directory.
            Run("/c");

            Assert.Equal("current", File.ReadAllText(Path.Combine(_root, "backup", "Database file", "GWDB.FDB")));
            Assert.False(File.Exists(stale));
        }

        [Fact]
        public void DeleteSubfolders_KeepsFilesOfTheFolder_AndAWrongSwitchPrintsTheError()
        {
            MakeFile("tmp/a/one.txt", "1");
            MakeFile("tmp/b/c/two.txt", "2");
            string kept = MakeFile("tmp/keep.txt", "k");

            Run("/d", Path.Combine(_root, "tmp"));

            Assert.Empty(Directory.GetDirectories(Path.Combine(_root, "tmp")));
            Assert.True(File.Exists(kept));
            // An unknown switch prints the error on standard output, which Run returns.
            Assert.Contains("Error: incorrect arguments.", Run("/x"));
        }
    }
}
