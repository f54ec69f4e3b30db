using System;

namespace Selsalio.Arquitetura.Attributes
{
    /// <summary>
    /// Marca a propriedade que compõe a condição de uma atualização.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LgConditionPropertyAttribute : Attribute { }

    /// <summary>
    /// Marca a propriedade ignorada numa atualização.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LgSkipPropertyAttribute : Attribute { }

    /// <summary>
    /// Marca a propriedade gravada numa atualização.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LgUpdatePropertyAttribute : Attribute { }
}

namespace Lg.Arquitetura.Attributes
{
    /// <summary>
    /// Marca a propriedade que identifica o registro sozinha.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class LgUniqueKeyAttribute : Attribute { }
}
