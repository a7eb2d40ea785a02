using System;
using NetToolWorks.Snmp;

namespace Zenvivia.Printing
{
    /// <summary>
    /// Plain holder with no checks: after construction every field is null and Type holds its
    /// enum's zero value until set.
    /// </summary>
    public partial class SnmpVariableWrapper
    {
        #region Variável privada da classe
        // Objeto que armazena o valor recebido do controle, que representa a
        // resposta à consulta feita pelo programa ou captada pelo 
        // agente externo SNMP
        private object value;

        // Valor em Bytes do objeto recebido
        private byte[] valueByte;

        // Identificador do objeto, equivalente a OID no MIB do equipamento

        private string objectIdentifier;

        // Tipo da variável recebida, que pode resultar em sintaxe diferente
        // para o mesmo objeto identificador de acordo com o equipamento 
        // consultado
        private SnmpVariableType type;

        #endregion


        #region Construtores
        /// <summary>
        /// Construtor padrão da calsse Wrapper
        /// </summary>
        public SnmpVariableWrapper() { }

        #endregion

        #region Propriedades

        /// <summary>
        /// Objeto infomrado pelo o dispositivo
        /// </summary>
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // "this." is required because the field shares its name with the setter's implicit
                // parameter; without it the parameter would be assigned to itself.
                this.value = value;
            }
        }

        /// <summary>
        /// Resposta do objeto no formato de bytes
        /// </summary>
        public byte[] ValueByte
        {
            get
            {
                return valueByte;
            }
            set
            {
                // Stores the caller's array itself, so later changes to it show here; it is never
                // kept in step with Value.
                valueByte = value;
            }
        }

        /// <summary>
        /// Nome do identificador no formato de string
        /// </summary>
        public string ObjectIdentifier
        {
            get
            {
                return objectIdentifier;
            }
            set
            {
                objectIdentifier = value;
            }
        }

        /// <summary>
        /// Tipo de sintaxe do objeto informado pelo dispositivo
        /// </summary>
        public SnmpVariableType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

               #endregion
    }
}
