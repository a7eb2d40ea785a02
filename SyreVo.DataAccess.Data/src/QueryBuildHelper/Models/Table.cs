/*
 * Represents a table by name and alias; when no alias is given, one is derived from the name.
 * Aliased fields for columns of the table come from CreateField.
 */
using System;
using System.Linq;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Models
{
    class Table
    {
        public string Name { get; }

        public string Alias { get; }

        /// <summary>
        /// Rejects a null or empty name before the default alias is built.
        /// </summary>
        public Table(string name)
        {
            ValidateConstructorArguments(name);

            Name = name;
            Alias = CreateDefaultAliasName(name);
        }

        public Table(string alias, string name)
        {
            ValidateConstructorArguments(alias, name);

            Name = name;
            Alias = alias;
        }

        /// <summary>
        /// Leaves Name and Alias null; used for column pairs that carry no table.
        /// </summary>
        public Table() { }

        public AliasField CreateField(string name) => new AliasField(Alias, name);

        private void ValidateConstructorArguments(params string[] names)
        {
            if (names.Any(name => string.IsNullOrEmpty(name)))
            {
                throw new ArgumentException("Invalid table arguments");
            }
        }

        /// <summary>
        /// Joins the uppercase letters and lowercases them, so "ReservedTasksDevices" gives "rtd".
        /// With no uppercase letters, the first character is used, so "devices" gives "d".
        /// </summary>
        private string CreateDefaultAliasName(string name)
        {
            var all = name.Where(c => char.IsUpper(c));
            return (all.Any() ? string.Concat(all) : name.First().ToString())
                .ToLowerInvariant();
        }
    }
}
