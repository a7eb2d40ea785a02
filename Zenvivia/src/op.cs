using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[XmlRoot(Namespace = "", IsNullable = false)]
[GeneratedCode("xsd", "2.0.50727.3038")]
[DesignerCategory("code")]
[XmlType(AnonymousType = true)]
[DebuggerStepThrough]
public class op
{
    private opC[] cField;

    private op[] op1Field;

    private string dField;

    private string tableNameField;

    [XmlElement("c")]
    public opC[] c
    {
        get
        {
            return this.cField;
        }
        set
        {
            this.cField = value;
        }
    }

    [XmlElement("op")]
    public op[] op1
    {
        get
        {
            return this.op1Field;
        }
        set
        {
            this.op1Field = value;
        }
    }

    [XmlAttribute]
    public string d
    {
        get
        {
            return this.dField;
        }
        set
        {
            this.dField = value;
        }
    }

    [XmlAttribute]
    public string tableName
    {
        get
        {
            return this.tableNameField;
        }
        set
        {
            this.tableNameField = value;
        }
    }
}
