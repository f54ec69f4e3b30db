/*
 * Sets up the parameters of a specification that selects `Usuario` entities into
 * `VMUsuarioBasico`. `DefinaPatametros` stores a search term, id lists, location and organization
 * filters, gender and profile lists, language and status into private fields, then returns the
 * same instance. Until it runs, every field holds its default value.
 */
using Selsalio.Arquitetura.Specifications;
using LgEntidades;
using LgEnumeradores;
using LgModel;
using LgVModel;

using System.Collections.Generic;

namespace LgEspecificacoes
{
    public partial class UsuarioPorTermoSpec : LgSelectSpecification<Usuario, VMUsuarioBasico>
    {
        private string termo;
        private List<int> idEsperado;
        private List<int> usuarioADesconsiderar;

        private List<int> empresas;
        private List<int> cargos;
        private List<int> centroCustos;
        private List<int> departamentos;
        private List<int> unidades;
        private List<int> paises;
        private List<int> estados;
        private List<int> cidades;
        private List<string> perfilDoUsuario;
        private List<string> sexo;
        /// <summary>
        /// Stored exactly as passed, so it stays null when the argument is omitted.
        /// </summary>
        private Idioma idioma;
        private bool somenteAtivos;
        private string status;

        public UsuarioPorTermoSpec DefinaPatametros(string termo = "", List<int> idEsperado = null, List<int> usuarioADesconsiderar = null, bool somenteAtivos = true,
                                                    EnumTipoStatus status = EnumTipoStatus.Nenhum, List<string> perfilDoUsuario = null, List<string> sexo = null,
                                                    List<int> pais = null, List<int> estado = null, List<int> cidade = null,
                                                    List<int> empresa = null, List<int> cargo = null, List<int> departamento = null, List<int> unidade = null, Idioma idioma = null, List<int> centroCusto = null)
        {
            // The term is lowercased with the current culture's rules.
            this.termo = termo.ToLower();
            // After this block no list field is null; an omitted argument becomes an empty list.
            this.idEsperado = idEsperado ?? new List<int>();
            this.usuarioADesconsiderar = usuarioADesconsiderar ?? new List<int>();
            this.perfilDoUsuario = perfilDoUsuario ?? new List<string>();
            this.sexo = sexo ?? new List<string>();
            this.paises = pais ?? new List<int>();
            this.estados = estado ?? new List<int>();
            this.cidades = cidade ?? new List<int>();
            this.empresas = empresa ?? new List<int>();
            this.cargos = cargo ?? new List<int>();
            this.centroCustos = centroCusto ?? new List<int>();
            this.departamentos = departamento ?? new List<int>();
            this.unidades = unidade ?? new List<int>();
            this.somenteAtivos = somenteAtivos;
            // `Nenhum` maps to an empty string. Any other value is stored as its enum name, for
            // example a value `X` becomes "X".
            this.status = (status != EnumTipoStatus.Nenhum) ? status.ToString() : string.Empty;
            this.idioma = idioma;

            // `Ativo` is folded into `somenteAtivos`. Passing `status = Ativo` with `somenteAtivos
            // = false` still ends with `somenteAtivos = true` and an empty `status`.
            if (status == EnumTipoStatus.Ativo)
            {
                this.somenteAtivos = true;
                this.status = string.Empty;
            }

            // Returning the instance lets the call be chained after construction.
            return this;
        }
    }
}
