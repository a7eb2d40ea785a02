/*
 * Command-line troubleshooting helper that runs one action chosen by its first argument. "/a" zips
 * a folder, "/c" copies the Firebird database file into the backup folder, and "/d" clears a
 * folder's subfolders. Every argument is echoed first, numbered from 1. Failures are printed in
 * red on the console instead of ending the process with an exception. Compress and
 * DeleteSubfolders catch their own errors, and Main catches everything else.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Ionic.Zip;
using System.Linq;

namespace SyreVo.Utility.Troubleshooting
{
    class Program
    {
        public const string BackupFolder = "backup";
        /// <summary>
        /// CopyDatabase fills this folder, and Compress adds it to the archive last, after the
        /// password is set.
        /// </summary>
        public const string DatabaseFileFolder = "Database file";
        static string startPath = Directory.GetCurrentDirectory() + "\\backup";
        static string zipPath = string.Format("{0}\\Troubleshooting.zip", Directory.GetParent(startPath));


        /// <summary>
        /// Switches are matched exactly and case-sensitively, and an unknown switch only prints a
        /// message. With no arguments at all, args[0] throws IndexOutOfRangeException, and the
        /// catch below prints it as an error.
        /// </summary>
        public static void Main(string[] args)
        {
            ShowCommandArguments(args);

            try
            {
                switch (args[0])
                {
                    case "/a":
                        CompressFilesHandler(args);
                        break;
                    case "/c":
                        CopyDatabase();
                        break;
                    case "/d":
                        DeleteSubfoldersHandler(args);
                        break;
                    default:
                        Console.WriteLine("Error: incorrect arguments.");
                        break;
                }
            }
            catch (Exception ex) 
            {
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("Error: " + ex.Message);
                    Console.ResetColor();
                }
            }
        }
        public static void ShowCommandArguments(string[] args)
        {
            int i = 0;
            foreach (string item in args)
            {
                // ++i increments before formatting, so numbering starts at 1, as in "1. /a".
                Console.WriteLine(string.Format("{0}. {1}", ++i, item));
            }
        }
        /// <summary>
        /// Expects "/a &lt;sourceDirectory&gt; &lt;zipFilePath&gt;". With fewer than three
        /// arguments it does nothing and prints nothing.
        /// </summary>
        public static void CompressFilesHandler(string[] args)
        {
            if (args != null && args.Length >= 3)
            {
                string sourceDirectory = args[1];
                string zipFilePath = args[2].ToString();

                Compress(sourceDirectory, zipFilePath);
            }
        }
        /// <summary>
        /// Refreshes the backup copy: it creates the target folder if needed, empties it, then
        /// copies GWDB.FDB into it. The folder must be emptied because FileInfo.CopyTo without
        /// overwrite throws when the file already exists. Directory.Delete without recursion
        /// removes only empty subfolders. A non-empty one throws, Main prints the error, and the
        /// copy never happens.
        /// </summary>
        public static void CopyDatabase()
        {
            string sourcePath = Path.Combine(Directory.GetCurrentDirectory(), "database", "Firebird", "GWDB.FDB");

            string targetPath = Path.Combine(Directory.GetCurrentDirectory(), BackupFolder, DatabaseFileFolder);

            Directory.CreateDirectory(targetPath);

            if (System.IO.Directory.Exists(targetPath))
            {
                foreach (string item in Directory.EnumerateFiles(targetPath))
                {
                    File.Delete(item);
                }
                foreach (string item in Directory.EnumerateDirectories(targetPath))
                {
                    Directory.Delete(item);
                }
            }

            System.IO.FileInfo dbFile = new System.IO.FileInfo(sourcePath);

            dbFile.CopyTo(Path.Combine(targetPath, "GWDB.FDB"));
        }
        /// <summary>
        /// Expects "/d &lt;path&gt;". With fewer than two arguments nothing happens.
        /// </summary>
        public static void DeleteSubfoldersHandler(string[] args)
        {
            if (args != null && args.Length >= 2)
            {
                var path = args[1].ToString();

                DeleteSubfolders(path);
            }
        }

        /// <summary>
        /// Adds each subfolder other than the database folder first, then sets the password and
        /// adds the database folder. In DotNetZip the password applies to entries added after it is
        /// set, so only the database folder's entries are encrypted. Files lying directly in
        /// sourceDirectory are not archived.
        /// </summary>
        public static void Compress(string sourceDirectory, string zipFilePath)
        {
            try
            {
                // Removes any Troubleshooting.zip already sitting in the source directory before
                // archiving.
                if (File.Exists(Path.Combine(sourceDirectory, "Troubleshooting.zip")))
                {
                    File.Delete(Path.Combine(sourceDirectory, "Troubleshooting.zip"));
                }

                Console.WriteLine("Creating " + zipFilePath + " archive for " + sourceDirectory);

                using (ZipFile zipFile = new ZipFile())
                {
                    foreach (string item in Directory.EnumerateDirectories(sourceDirectory))
                    {
                        if (!item.EndsWith(DatabaseFileFolder))
                        {
                            // Each folder is stored under its last path segment; for example,
                            // "C:\app\backup\logs" becomes the entry folder "logs".
                            zipFile.AddDirectory(item, item.Split(new char[] { '\\', '/' }).Last());
                        }
                    }
                    zipFile.Password = "<ZIP_PASSWORD>";
                    zipFile.AddDirectory(Path.Combine(sourceDirectory, DatabaseFileFolder), DatabaseFileFolder);
                    zipFile.Save(zipFilePath);
                }
            }
            catch (Exception ex)
            {
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("Error: " + ex.Message);
                    Console.ResetColor();
                }
            }
        }

        /// <summary>
        /// Recursively deletes each immediate subfolder, while files lying directly in path stay.
        /// The first failure ends the loop and is printed, and folders deleted before it stay
        /// deleted.
        /// </summary>
        public static void DeleteSubfolders(string path)
        {
            try
            {
                Console.WriteLine("Deleting sub folders " + path);

                foreach (string item in Directory.EnumerateDirectories(path))
                {
                    Directory.Delete(item, true);
                }
            }
            catch (Exception ex)
            {
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("Error: " + ex.Message);
                    Console.ResetColor();
                }
            }
        }
    }
}
