using System;
using System.Xml.Serialization;

/// <remarks/>
[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class rootRetorno
{
    private string mensagemField;

    private rootRetornoSessao[] sessaoField;

    private string numeroField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string mensagem
    {
        get
        {
            return this.mensagemField;
        }
        set
        {
            this.mensagemField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("sessao", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public rootRetornoSessao[] sessao
    {
        get
        {
            return this.sessaoField;
        }
        set
        {
            this.sessaoField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string numero
    {
        get
        {
            return this.numeroField;
        }
        set
        {
            this.numeroField = value;
        }
    }
}

/// <remarks/>
[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class rootRetornoSessao
{
    private string notificarSsField;

    private string notificarNfeField;

    private string notificarCndField;

    private rootRetornoSessaoUsuario[] usuarioField;

    private rootRetornoSessaoNotificarSsResponsavel[] notificarSsResponsavelField;

    private rootRetornoSessaoPermissao[] permissaoField;

    private string idField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string notificarSs
    {
        get
        {
            return this.notificarSsField;
        }
        set
        {
            this.notificarSsField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string notificarNfe
    {
        get
        {
            return this.notificarNfeField;
        }
        set
        {
            this.notificarNfeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string notificarCnd
    {
        get
        {
            return this.notificarCndField;
        }
        set
        {
            this.notificarCndField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("usuario", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
    public rootRetornoSessaoUsuario[] usuario
    {
        get
        {
            return this.usuarioField;
        }
        set
        {
            this.usuarioField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("notificarSsResponsavel", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
    public rootRetornoSessaoNotificarSsResponsavel[] notificarSsResponsavel
    {
        get
        {
            return this.notificarSsResponsavelField;
        }
        set
        {
            this.notificarSsResponsavelField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("permissao", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
    public rootRetornoSessaoPermissao[] permissao
    {
        get
        {
            return this.permissaoField;
        }
        set
        {
            this.permissaoField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string id
    {
        get
        {
            return this.idField;
        }
        set
        {
            this.idField = value;
        }
    }
}

/// <remarks/>
[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class rootRetornoSessaoUsuario
{
    private string codigoField;

    private string nomeField;

    private string supervisorField;

    private string valueField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string codigo
    {
        get
        {
            return this.codigoField;
        }
        set
        {
            this.codigoField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string nome
    {
        get
        {
            return this.nomeField;
        }
        set
        {
            this.nomeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string supervisor
    {
        get
        {
            return this.supervisorField;
        }
        set
        {
            this.supervisorField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value
    {
        get
        {
            return this.valueField;
        }
        set
        {
            this.valueField = value;
        }
    }
}

/// <remarks/>
[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class rootRetornoSessaoNotificarSsResponsavel
{

    private string todosField;

    private string valueField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string todos
    {
        get
        {
            return this.todosField;
        }
        set
        {
            this.todosField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value
    {
        get
        {
            return this.valueField;
        }
        set
        {
            this.valueField = value;
        }
    }
}

/// <remarks/>
[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class rootRetornoSessaoPermissao
{

    private string valueField;

    /// <remarks/>
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value
    {
        get
        {
            return this.valueField;
        }
        set
        {
            this.valueField = value;
        }
    }
}

/// <remarks/>
[Serializable()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class retornoLoginIntegra
{
    private string resultField;

    private string messageField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string result
    {
        get
        {
            return this.resultField;
        }
        set
        {
            this.resultField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string message
    {
        get
        {
            return this.messageField;
        }
        set
        {
            this.messageField = value;
        }
    }
}
