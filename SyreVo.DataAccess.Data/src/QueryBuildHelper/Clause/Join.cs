/*
 * Describes one join in a query. It pairs a field from the already-joined side with a field of the
 * joined table, adds a join type and an optional extra condition, and can resolve the right-hand
 * field to a table-qualified alias field.
 */
using SyreVo.DataAccess.Data.QueryBuildHelper.Clause.Enums;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;

namespace SyreVo.DataAccess.Data.QueryBuildHelper.Clause
{
    class Join
    {
        /// <summary>
        /// Joins on a column with the same name on both sides. For example, left field o.DeviceId
        /// joins the new table's DeviceId.
        /// </summary>
        public Join(AliasField leftField, Table joinTable, JoinType joinType = JoinType.Inner)
            : this(leftField, joinTable, new Field(leftField.Name), joinType) { }

        public Join(AliasField leftField, Table joinTable, Field rightField,
            JoinType joinType = JoinType.Inner)
        {
            LeftField = leftField;
            JoinTable = joinTable;
            RightField = rightField;
            JoinType = joinType;
        }

        public AliasField LeftField { get; }

        public Table JoinTable { get; }

        public Field RightField { get; }

        public JoinType JoinType { get; }

        public Where TotalCondition { get; set; }

        /// <summary>
        /// Returns the right field as-is when it is already an alias field; otherwise it qualifies
        /// the bare name with the join table's alias.
        /// </summary>
        public AliasField GetRightAliasField() => (RightField as AliasField) ?? JoinTable.CreateField(RightField.Name);
    }
}
