/*
 * Class-only, non-inherited, single-use attribute that tags a class with an area name and an
 * AreaSistemaTipo value.
 */
using System;
using LgEnumeradores;

namespace LgAtributos
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class BelongsToAreaAttribute : Attribute
    {
        public string AreaName { get; set; }
        public AreaSistemaTipo AreaType { get; set; }
    }
}
