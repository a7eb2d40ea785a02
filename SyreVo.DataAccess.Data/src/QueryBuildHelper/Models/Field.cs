/*
 * Base for query fields: just an immutable column name.
 */
namespace SyreVo.DataAccess.Data.QueryBuildHelper.Models
{
    class Field
    {
        public string Name { get; }

        public Field(string name) => Name = name;
    }
}
