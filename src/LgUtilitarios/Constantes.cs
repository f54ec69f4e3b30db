/*
 * Holds the shared string constant Infra.
 */
using System.Security.Cryptography;

namespace LgUtilitarios
{
    public static class Constantes
    {

        public const string Infra = "INFRA";

    }
}
