/*
 * A field subtype that adds nothing beyond the plain name.
 */
namespace SyreVo.DataAccess.Data.QueryBuildHelper.Models
{
    class CustomField : Field
    {
        public CustomField(string name) : base(name) { }
    }
}
