using System.Collections.Generic;
using System.Text;

namespace OBROVIK.DataAccess.DbManager
{
    /// <summary>
    /// <see cref="DbVersion"/> is the class that provides the database version functionality.
    /// </summary>
    public class DbVersion
    {
        private Dictionary<string, int> _complexVersion;

        internal DbVersion(string projectKey, int version)
        {
            _complexVersion = new Dictionary<string, int>();
            _complexVersion.Add(projectKey, version);
        }

        /// <summary>
        /// Gets version value by the key.
        /// </summary>
        public int this[string projectKey] => _complexVersion[projectKey];

        /// <summary>
        /// Adds the version with the key to inner dictionary.
        /// </summary>
        public void Add(string projectKey, int version)
        {
            _complexVersion.Add(projectKey, version);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            var result = new StringBuilder();
            foreach (var key in _complexVersion.Keys)
            {
                if (result.Length != 0)
                {
                    result.Append(";");
                }

                result.Append($"{key}-{_complexVersion[key]}");
            }

            return result.ToString();
        }
    }
}
