using System;

namespace LgAtributos
{
    /// <summary>
    /// Marca as ações cujos parâmetros vêm do corpo JSON do pedido, lido com o Newtonsoft.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class NewtonsoftDeserializationAttribute : Attribute
    {
    }
}
