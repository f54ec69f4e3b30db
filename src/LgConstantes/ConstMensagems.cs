namespace LgConstantes
{
    /// <summary>
    /// Target of `using static LgConstantes.ConstMensagems;` in UsuarioService; it holds no member
    /// used there.
    /// </summary>
    public static class ConstMensagems
    {
    }
}
