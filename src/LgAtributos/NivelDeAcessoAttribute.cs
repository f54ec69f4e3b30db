/*
 * Attribute carrying one EnumNivelDeAcesso value, fixed at construction because its setter is
 * private.
 */
using System;
using LgEnumeradores;

namespace LgAtributos
{
    public class NivelDeAcessoAttribute : Attribute
    {
        public EnumNivelDeAcesso NivelDeAcesso { get; private set; }

        public NivelDeAcessoAttribute(EnumNivelDeAcesso nivelDeAcesso)
        {
            NivelDeAcesso = nivelDeAcesso;
        }
    }
}
