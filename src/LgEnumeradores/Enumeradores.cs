namespace LgEnumeradores
{
    /// <summary>
    /// Target of `using static LgEnumeradores.Enumeradores;` in the services; it holds no member
    /// they use.
    /// </summary>
    public static class Enumeradores
    {
    }
}
