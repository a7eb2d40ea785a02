/*
 * A named field qualified by a table alias, as produced by Table.CreateField.
 */
namespace SyreVo.DataAccess.Data.QueryBuildHelper.Models
{
    class AliasField : Field
    {
        public string Alias { get; }

        public AliasField(string alias, string name) : base(name) => Alias = alias;
    }
}
