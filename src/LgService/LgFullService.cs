/*
 * A generic service base that gives any BaseEntity service access to a large set of collaborating
 * services, plus shared helpers for translated text and language choice. Controllers such as
 * AlunoController call ObtenhaIdiomaCorrente to pick the language for a listing. The resource and
 * name helpers pass straight through to TraducaoService. The collaborators are virtual get-only
 * properties, so derived services or test doubles supply the instances. Two paging properties give
 * preset LgPaginacao values for bulk queries and default-size queries.
 */
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;
using LgEntidades;
using LgEspecificacoes;
using LgInfraServico;
using LgModel;
using LgService;
using LgUtilitarios;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using LgEnumeradores;
using LgVModel;

namespace LgService
{
	/// <summary>
	/// T is restricted to BaseEntity so the inherited LgService&lt;T&gt; operations apply to entity
	/// types. This class adds a constant, collaborator properties and a few helpers on top of them.
	/// </summary>
	public class LgFullService<T> : LgService<T> where T : BaseEntity
	{
		/// <summary>
		/// As a const, its value of 2 is compiled into any code that reads it.
		/// </summary>
		public const int ID_USUARIO_LOGADO_PADRAO = 2;

        /// <summary>
        /// Each collaborator is declared virtual, with only a getter and no initializer in this
        /// class, so the value seen at runtime is whatever an override returns.
        /// ExcludeFromCodeCoverage keeps these accessors out of coverage figures.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual IdiomaService IdiomaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual ResourceService ResourceService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual TraducaoService TraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<T_CargoTraducao> T_CargoTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CargoTraducao> CargoTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<T_UnidadeTraducao> T_UnidadeTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<UnidadeTraducao> UnidadeTraducaoService { get; }

        [ExcludeFromCodeCoverage]
        protected virtual LgService<Cargo> CargoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<ConfiguracaoProduto> ConfiguracaoProdutoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<ConfiguracaoBanco> ConfiguracaoBancoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual CurriculoService CurriculoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual CursoCategoriaService CursoCategoriaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CategoriaUnica> CategoriaUnicaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CursoCategoriaTraducao> CursoCategoriaTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CursoExtracurricularCursoCategoria> CursoExtracurricularCursoCategoriaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual CursoExtracurricularEspecificoService CursoExtracurricularEspecificoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Cidade> CidadeService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<ComunicadosTrilhaMandatoria> ComunicadosTrilhaMandatoriaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual ConteudoService ConteudoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<ConteudoBase> ConteudoBaseService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Curso> CursoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual CursoExtracurricularService CursoExtracurricularService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CursoExtracurricularInstrutor> CursoExtracurricularInstrutorService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual DepartamentoService DepartamentoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<DepartamentoTraducao> DepartamentoTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<T_DepartamentoTraducao> T_DepartamentoTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Empresa> EmpresaService { get; }        
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Estado> EstadoService { get; }        
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Faq> FaqService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<GrupoAcesso> GrupoAcessoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual HistoricoLancamentosService HistoricoLancamentosService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<IntegracaoW3AcervoPDI> IntegracaoW3AcervoPDIService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual InstituicaoExtracurricularService InstituicaoExtracurricularService { get; }
        /// <summary>
        /// Same entity type as CursoExtracurricularInstrutorService, exposed under a second name.
        /// The two properties are independent and can be overridden separately.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CursoExtracurricularInstrutor> InstrutorExtracurricularService { get; }        
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Instrutor> InstrutorService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Pais> PaisService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Premio> PremioService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual UsuarioService UsuarioService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<UsuariosTrilha> UsuariosTrilhaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<NivelDeCargo> NivelDeCargoService { get; }

        /// <summary>
        /// Unlike its neighbours, this property has no ExcludeFromCodeCoverage attribute, so its
        /// getter counts toward coverage. Its name also has no Service suffix.
        /// </summary>
        protected virtual LgService<CustoTreinamentoTecnico> CustoTreinamentoTecnico { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<NivelDeCargoTraducao> NivelDeCargoTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<T_NivelDeCargoTraducao> T_NivelDeCargoTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual PerfilDeUsuarioService PerfilDeUsuarioService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual PortifolioCursoExtracurricularService PortifolioCursoExtracurricularService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<PortifolioContato> PortifolioContatoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<PortifolioDadosInternos> PortifolioDadosInternosService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<PortifolioDadosPessoais> PortifolioDadosPessoaisService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<PortifolioHistoricoProfissionalExterno> PortifolioHistoricoProfissionalExternoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<PortifolioHistoricoProfissionalInterno> PortifolioHistoricoProfissionalInternoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<PortifolioInteresses> PortifolioInteressesService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual PublicoAlvoService PublicoAlvoService{ get; }
        [ExcludeFromCodeCoverage]
        protected virtual PublicoAlvoTraducaoService PublicoAlvoTraducaoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual SexoService SexoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Trilha> TrilhaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<TrilhaEmpresa> TrilhaEmpresaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<Unidade> UnidadeService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual UsuarioPublicoAlvoService UsuarioPublicoAlvoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual RegraDePublicoAlvoService RegraDePublicoAlvoService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual SeletorDePessoasPublicoAlvoService SeletorService { get; }              
        [ExcludeFromCodeCoverage]
        protected virtual LgService<ConteudoBaseRestritoPara> ConteudoRestritoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CursoRestritoPara> CursoRestritoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<CursoIndicadoPara> CursoIndicadoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<DestaqueRestritoPara> DestaqueRestritoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<LevantamentoNecessidadeRestritoPara> LevantamentoNecessidadeRestritoPara { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<FaqRestritoPara> FaqRestritoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<ForumSubtemaRestritoPara> ForumSubtemaRestritoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<GrupoAcessoIndicadoPara> GrupoAcessoIndicadoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<PremioRestritoPara> PremioRestritoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<TrilhaRestritaPara> TrilhaRestritaParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual LgService<TrilhaEmpresaIndicadoPara> TrilhaEmpresaIndicadoParaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual InscricaoAutomaticaService InscricaoAutomaticaService { get; }
        [ExcludeFromCodeCoverage]
        protected virtual OperacoesService OperacoesService { get; }
        /// <summary>
        /// A new LgPaginacao is built on every read, so a caller that changes it does not affect
        /// later callers. Page 0, start-at-zero true and int.MaxValue items per page request one
        /// page as large as an int allows.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual LgPaginacao PaginacaoMaxima { get => new LgPaginacao(0, true, int.MaxValue); }
        /// <summary>
        /// Same shape as PaginacaoMaxima but with 20 items per page, and again a fresh instance on
        /// each read.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected virtual LgPaginacao PaginacaoPadrao { get => new LgPaginacao(0, true, 20); }		

		/// <summary>
		/// These helpers are thin delegates. No caching, fallback or null handling is added here.
		/// </summary>
		public string ObtenhaResource(string chave) => this.TraducaoService.ObtenhaResource(chave);
		/// <summary>
		/// The list overload sends all keys in one call and returns LgResource items rather than
		/// bare strings.
		/// </summary>
		public List<LgResource> ObtenhaResource(List<string> chaves) => this.TraducaoService.ObtenhaResource(chaves);
		public string ObtenhaName(string valor) => TraducaoService.ObtenhaName(valor);
		
		/// <summary>
		/// Returns the first non-null of three values: the Idioma looked up by idIdioma,
		/// IdiomaService.ObterIdiomaCorrente, and IdiomaService.ObterIdiomaPadrao. It returns null
		/// only if all three are null.
		/// </summary>
		public Idioma ObtenhaIdiomaCorrente(int? idIdioma = null)
		{
			Idioma idiomaPreferido = null;

			// Null, 0 and negative ids skip the lookup entirely; for example, idIdioma = 0 goes
			// straight to the current-language fallback.
			if (idIdioma != null && idIdioma > 0)
			{
				// Find receives a new Idioma that carries only the Id as its key. An id that
				// matches nothing leaves idiomaPreferido null, so the fallbacks below still apply.
				idiomaPreferido = this.IdiomaService.Find(new Idioma() { Id = (int)idIdioma }, true);
			}

			// Traced: idIdioma = 5 with no such row gives null, so ObterIdiomaCorrente is tried
			// next. ObterIdiomaPadrao is called only if that also returns null, because ??
			// evaluates its right operand only when needed.
			return idiomaPreferido ?? this.IdiomaService.ObterIdiomaCorrente() ?? this.IdiomaService.ObterIdiomaPadrao();
		}
	}
}
