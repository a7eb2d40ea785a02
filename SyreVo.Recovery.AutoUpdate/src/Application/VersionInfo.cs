using System;
using System.Text.RegularExpressions;

namespace SyreVo.Recovery.AutoUpdate.Application
{
    public enum ApplicationComponent
    {
        None = 0,
        Manifest = 1,
        Replica = 2,
        Master = 3,
        GWManagerService = 4,
        RecoverService = 5
    }

    /// <summary>
    /// Parses versions in the following format: M.m.b.r
    /// Where M represents major, m represents minor, b represents build,
    /// r represents revision.
    ///
    /// If parsing can't be successful version 0.0.0.0 will be used.
    /// For comparison purposes keep in mind that lowest version is 0.0.0.0
    /// </summary>

    public class VersionInfo : IComparable, IComparable<VersionInfo>
    {
        /// <summary>
        /// Regular expression for component version.
        /// </summary>
        private const string COMP_VERSION_REGEX = @"^(.*)\.(.*)\.(.*)\.(.*)$";
        private const string COMP_VERSION_SHORT_REGEX = @"^(.*)\.(.*)\.(.*)$";

        public static int LT
        {
            get
            {
                return -1;
            }
        }

        public static int EQ
        {
            get
            {
                return 0;
            }
        }

        public static int GT
        {
            get
            {
                return 1;
            }
        }

        public int Major
        {
            get; set;
        }

        public int Minor
        {
            get; set;
        }

        public int Build
        {
            get; set;
        }

        public int Revision
        {
            get; set;
        }

        public VersionInfo(string componentVersion)
        {
            VersionInfo parsedVersion = VersionInfo.Parse(componentVersion);

            this.Major = parsedVersion.Major;
            this.Minor = parsedVersion.Minor;
            this.Build = parsedVersion.Build;
            this.Revision = parsedVersion.Revision;
        }

        public VersionInfo()
        {
            this.Major = 0;
            this.Minor = 0;
            this.Build = 0;
            this.Revision = 0;
        }

        /// <summary>
        /// Allows comparing two VersionInfo objects or VersionInfo and string object.
        /// </summary>
        /// <param name="obj">VersionInfo or string object</param>
        /// <returns>-1 if you are smaller, 0 if versions are equal, +1 if you are greater</returns>
        public int CompareTo(object obj)
        {
            if (obj.GetType() == typeof(VersionInfo))
            {
                return CompareTo((VersionInfo)obj);
            }
            else if (obj.GetType() == typeof(string))
            {
                VersionInfo parsed = VersionInfo.Parse((string)obj);

                return CompareTo(parsed);
            }

            return GT;
        }

        /// <summary>
        /// Allows comparing two VersionInfo objects.
        /// </summary>
        /// <param name="other">Other version</param>
        /// <returns>-1 if you are smaller, 0 if versions are equal, +1 if you are greater</returns>
        public int CompareTo(VersionInfo other)
        {
            int majorResult = Major.CompareTo(other.Major);
            int minorResult = Minor.CompareTo(other.Minor);
            int buildResult = Build.CompareTo(other.Build);
            int revisionResult = Revision.CompareTo(other.Revision);

            if (majorResult != 0)
            {
                return majorResult;
            }

            if (minorResult != 0)
            {
                return minorResult;
            }

            if (buildResult != 0)
            {
                return buildResult;
            }

            if (revisionResult != 0)
            {
                return revisionResult;
            }

            return 0;
        }

        public static VersionInfo Parse(string componentVersion)
        {
            try
            {
                //Get component version tokens
                Match match = Regex.Match(componentVersion, COMP_VERSION_REGEX);

                if (!match.Success)
                {
                    throw new Exception();
                }

                return new VersionInfo()
                {
                    Major = Convert.ToInt32(match.Groups[1].Value),
                    Minor = Convert.ToInt32(match.Groups[2].Value),
                    Build = Convert.ToInt32(match.Groups[3].Value),
                    Revision = Convert.ToInt32(match.Groups[4].Value)
                };
            }
            catch(Exception)
            {
                try
                {
                    Match match = Regex.Match(componentVersion, COMP_VERSION_SHORT_REGEX);

                    return new VersionInfo()
                    {
                        Major = Convert.ToInt32(match.Groups[1].Value),
                        Minor = Convert.ToInt32(match.Groups[2].Value),
                        Build = Convert.ToInt32(match.Groups[3].Value),
                        Revision = 0
                    };
                }
                catch
                {
                    return new VersionInfo();
                }
            }
        }

        public override string ToString()
        {
            if (Revision == 0)
                return string.Format("{0}.{1}.{2}", Major, Minor, Build);
            else
                return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);
        }
    }
}
