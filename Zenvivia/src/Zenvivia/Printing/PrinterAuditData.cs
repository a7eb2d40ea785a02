/*
 * Holds one audit result as a map from AuditField to value, plus a map from AuditGroup to arrays
 * of nested rows of the same type, so tables nest to any depth. A field counts as present once it
 * is a key, even when its value is null. The field-array constructor creates these keys ahead of
 * time, Contains and Exists report presence, and Get returns null both for absent fields and for
 * null values. Most other accessors are aliases over these two dictionaries.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenvivia.Printing
{
    /// <summary>
    /// The result of auditing one printer (or one row of a table of it): the requested fields with
    /// their values, and the tables (groups) of rows.
    /// </summary>
    public class PrinterAuditData
    {
        /// <summary>
        /// Every AuditField member, sorted by underlying value as Enum.GetValues returns them;
        /// PrinterManager sizes its per-field OID array from this length.
        /// </summary>
        public static readonly AuditField[] Values = (AuditField[])System.Enum.GetValues(typeof(AuditField));

        private readonly Dictionary<AuditField, object> values = new Dictionary<AuditField, object>();
        /// <summary>
        /// Tables of rows keyed by group; AuditData, Auditdata and Groups all return this same
        /// instance, so callers fill it in place.
        /// </summary>
        private readonly Dictionary<AuditGroup, PrinterAuditData[]> auditData = new Dictionary<AuditGroup, PrinterAuditData[]>();

        /// <summary>Leading characters of a serial number that are not part of it.</summary>
        public static readonly System.Text.RegularExpressions.Regex SNstringRegex = new System.Text.RegularExpressions.Regex("^[^0-9A-Za-z]");

        /// <summary>The value type of each field, in the order of Values.</summary>
        public static readonly System.Type[] FieldTypes = Values.Select(f => typeof(object)).ToArray();

        public PrinterAuditData()
        {
        }

        /// <summary>
        /// Each field becomes a key with a null value, so Fields and Count report the requested set
        /// before any value is filled; a duplicate field just sets the same key again.
        /// </summary>
        public PrinterAuditData(AuditField[] fields)
        {
            foreach (AuditField field in fields)
            {
                this.values[field] = null;
            }
        }

        /// <summary>
        /// Reading an absent field gives null instead of throwing; setting one adds the key when it
        /// is missing.
        /// </summary>
        public object this[AuditField field]
        {
            get { return this.Get(field); }
            set { this.values[field] = value; }
        }

        public Dictionary<AuditGroup, PrinterAuditData[]> AuditData
        {
            get { return this.auditData; }
        }

        public Dictionary<AuditGroup, PrinterAuditData[]> Auditdata
        {
            get { return this.auditData; }
        }

        public Dictionary<AuditGroup, PrinterAuditData[]> Groups
        {
            get { return this.auditData; }
        }

        /// <summary>
        /// A copy of the keys at call time; later changes to the data do not alter the returned
        /// array.
        /// </summary>
        public AuditField[] Fields
        {
            get { return this.values.Keys.ToArray(); }
        }

        public int Count
        {
            get { return this.values.Count; }
        }

        public bool ContainsKey(AuditField field)
        {
            return this.values.ContainsKey(field);
        }

        /// <summary>
        /// The int is cast without a range check; a number that names no stored key returns false.
        /// </summary>
        public bool ContainsKey(int field)
        {
            return this.values.ContainsKey((AuditField)field);
        }

        public bool Contains(AuditField field)
        {
            return this.values.ContainsKey(field);
        }

        public AuditField[] GetFields()
        {
            return this.Fields;
        }

        public string AsString(AuditField field)
        {
            object value = this.Get(field);
            // Null stays null instead of becoming an empty string; other values go through
            // Convert.ToString with the current culture.
            return value == null ? null : System.Convert.ToString(value);
        }

        public bool Exists(AuditField field)
        {
            return this.values.ContainsKey(field);
        }

        public object Get(AuditField field)
        {
            object value;
            return this.values.TryGetValue(field, out value) ? value : null;
        }

        public object GetValue(AuditField field)
        {
            return this.Get(field);
        }

        public object GetAuditField(AuditField field)
        {
            return this.Get(field);
        }

        public void SetValue(AuditField field, object value)
        {
            this.values[field] = value;
        }

        public bool Remove(AuditField field)
        {
            return this.values.Remove(field);
        }

        /// <summary>
        /// False with null rows when the group was never added.
        /// </summary>
        public bool GetGroup(AuditGroup group, out PrinterAuditData[] rows)
        {
            return this.auditData.TryGetValue(group, out rows);
        }
    }
}
