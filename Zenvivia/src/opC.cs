using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("xsd", "2.0.50727.3038")]
[XmlType(AnonymousType = true)]
[DesignerCategory("code")]
public class opC
{
    private string nField;

    private string dField;

    private string vField;

    [XmlAttribute]
    public string n
    {
        get
        {
            return this.nField;
        }
        set
        {
            this.nField = value;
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
    public string v
    {
        get
        {
            return this.vField;
        }
        set
        {
            this.vField = value;
        }
    }
}
