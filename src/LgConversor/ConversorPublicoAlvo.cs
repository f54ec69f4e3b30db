using System.Collections.Generic;
using System.Linq;
using LgVModel;
using LgModel;
using Selsalio.Arquitetura.Extensions;
using LgEnum = LgEnumeradores;
using Selsalio.Arquitetura.Factory;
using LgImportacao;
using LgEspecificacoes;
using LgService;

namespace LgConversor
{
    /// <summary>
    /// Holds only static methods and no fields, so each call depends solely on its arguments and
    /// the service it is given.
    /// </summary>
    public static class ConversorPublicoAlvo
    {
        /// <summary>
        /// A null screen object is replaced by an empty one, so the result always carries a
        /// non-null Regras list, which is empty when the screen has no rules.
        /// </summary>
        public static PublicoAlvoSimplificadoComRegras ConverterJson(PublicoAlvoDaTela publicoAlvoDaTela)
        {
            var publicoAlvoDaAPI = new PublicoAlvoSimplificadoComRegras();
            publicoAlvoDaTela = publicoAlvoDaTela ?? new PublicoAlvoDaTela();

            publicoAlvoDaAPI.Id = publicoAlvoDaTela.Id;
            publicoAlvoDaAPI.IdentificadorCliente = publicoAlvoDaTela.IdentificadorCliente;
            publicoAlvoDaAPI.IdPai = publicoAlvoDaTela.IdPai;
            publicoAlvoDaAPI.Ativo = publicoAlvoDaTela.Ativo;
            publicoAlvoDaAPI.ConteudoId = publicoAlvoDaTela.ConteudoId;
            publicoAlvoDaAPI.PossuiRegras = publicoAlvoDaTela.PossuiRegras;
            publicoAlvoDaAPI.Tipo = publicoAlvoDaTela.Tipo;
            publicoAlvoDaAPI.TipoDeConteudo = publicoAlvoDaTela.TipoDeConteudo;
            // The hierarchy list is flattened into one string joined by "^", so ["a","b"] becomes
            // "a^b"; a null list gives an empty string.
            publicoAlvoDaAPI.HierarquiaInterna = publicoAlvoDaTela.Hierarquia != null ? string.Join("^", publicoAlvoDaTela.Hierarquia) : string.Empty; ;
            publicoAlvoDaAPI.Visibilidade = publicoAlvoDaTela.Visibilidade;

            // Set before the null check so a screen object without Regras still yields an empty
            // list rather than null.
            publicoAlvoDaAPI.Regras = new List<RegraDePublicoAlvo>();

            if (publicoAlvoDaTela.Regras != null)
            {
                var regrasGerais = ConversorPublicoAlvo.ObterRegrasGerais(publicoAlvoDaTela.Regras.Principais);
                var regrasEspecificas = ConversorPublicoAlvo.ObterRegrasEspecificas(publicoAlvoDaTela.Regras.Secundarias, regrasGerais);
                regrasGerais.AddRange(regrasEspecificas);
                // When visibility is Publico and the content type is not Trilhas, every rule is
                // forced to mandatory; otherwise each rule keeps the flag computed for its line.
                regrasGerais.ForEach(regra => regra.Mandatorio = (publicoAlvoDaTela.Visibilidade == LgEnum.EnumVisibilidade.Publico && publicoAlvoDaTela.TipoDeConteudo != LgEnum.EnumTipoConteudoParaOperacao.Trilhas) ? true : regra.Mandatorio);
                publicoAlvoDaAPI.Regras = regrasGerais;
            }

            return publicoAlvoDaAPI;

        }

        /// <summary>
        /// Rebuilds the screen shape from the flat API list. A null argument is replaced by an
        /// empty object, and with no rules the result has an empty main line and no secondaries.
        /// </summary>
        public static PublicoAlvoDaTela ConverterPublicoAlvo(PublicoAlvoSimplificadoComRegras publicoAlvoDaAPI)
        {

            var publicoAlvoDaTela = new PublicoAlvoDaTela();
            publicoAlvoDaAPI = publicoAlvoDaAPI ?? new PublicoAlvoSimplificadoComRegras();
            var linhaPrincipal = new Principais();
            var linhasSecundarias = new List<Secundaria>();

            publicoAlvoDaTela.Id = publicoAlvoDaAPI.Id;
            publicoAlvoDaTela.IdentificadorCliente = publicoAlvoDaAPI.IdentificadorCliente;
            publicoAlvoDaTela.IdPai = publicoAlvoDaAPI.IdPai;
            publicoAlvoDaTela.Ativo = publicoAlvoDaAPI.Ativo;
            publicoAlvoDaTela.ConteudoId = publicoAlvoDaAPI.ConteudoId;
            // The hierarchy is copied into a new list, so later changes to the screen list do not
            // touch the API object.
            publicoAlvoDaTela.Hierarquia = new List<string>(publicoAlvoDaAPI.Hierarquia);
            publicoAlvoDaTela.PossuiRegras = publicoAlvoDaAPI.PossuiRegras;
            publicoAlvoDaTela.Tipo = publicoAlvoDaAPI.Tipo;
            publicoAlvoDaTela.TipoDeConteudo = publicoAlvoDaAPI.TipoDeConteudo;
            publicoAlvoDaTela.Visibilidade = publicoAlvoDaAPI.Visibilidade;

            if (publicoAlvoDaAPI.Regras != null && publicoAlvoDaAPI.Regras.Any())
            {
                var regrasSecundarias = new List<RegraDePublicoAlvo>();
                // Splits the rules into main items and a leftover list. The out list replaces the
                // empty list created just above and feeds the secondary grouping.
                linhaPrincipal = ObterLinhaPrincipal(publicoAlvoDaAPI.Regras, out regrasSecundarias);
                linhasSecundarias = ObterLinhasSecundarias(regrasSecundarias);
                // Applies the same public-visibility rule as ConverterJson, to the main line and
                // then to each secondary line.
                linhaPrincipal.Mandatorio = (publicoAlvoDaAPI.Visibilidade == LgEnum.EnumVisibilidade.Publico && publicoAlvoDaAPI.TipoDeConteudo != LgEnum.EnumTipoConteudoParaOperacao.Trilhas) ? true : linhaPrincipal.Mandatorio;
                linhasSecundarias.ForEach(secundaria => secundaria.Mandatorio = (publicoAlvoDaAPI.Visibilidade == LgEnum.EnumVisibilidade.Publico && publicoAlvoDaAPI.TipoDeConteudo != LgEnum.EnumTipoConteudoParaOperacao.Trilhas) ? true : secundaria.Mandatorio);

            }

            // Main items are sorted by Ordem. ObterRegrasGerais and ObterRegrasEspecificas set
            // Ordem to the numeric value of Tipo, so items come out in entity-type order.
            linhaPrincipal.Itens = linhaPrincipal.Itens.OrderBy(regra => regra.Ordem).ToList();
            // A fresh Principais is built from the computed flags and the sorted items, rather
            // than reusing the working object.
            publicoAlvoDaTela.Regras = new Regras(new Principais(linhaPrincipal.Mandatorio, linhaPrincipal.InscricaoAutomatica, linhaPrincipal.Itens), linhasSecundarias);
            return publicoAlvoDaTela;
        }

        /// <summary>
        /// Builds a flat rule list from the existing rules plus imported rows that each hold
        /// organisational codes or names. The result always has PossuiRegras set to true.
        /// publicoAlvo.Regras is enumerated directly, so it must not be null.
        /// </summary>
        public static PublicoAlvoSimplificadoComRegras ConverterImportacaoDeRegras(PublicoAlvoSimplificadoComRegras publicoAlvo, List<RegrasImportacao> listaItensImportacao, List<ConceitoValidacaoImportacao> listaErros)
        {
            //Converter publico alvo
            var publicoAlvoDaAPI = new PublicoAlvoSimplificadoComRegras()
            {
                Id = publicoAlvo.Id,
                IdentificadorCliente = publicoAlvo.IdentificadorCliente,
                IdPai = publicoAlvo.IdPai,
                Ativo = publicoAlvo.Ativo,
                HierarquiaInterna = publicoAlvo.HierarquiaInterna,
                PossuiRegras = true,
                Tipo = publicoAlvo.Tipo,
                TipoDeConteudo = publicoAlvo.TipoDeConteudo,
                ConteudoId = publicoAlvo.ConteudoId,
                Visibilidade = publicoAlvo.Visibilidade
            };

            //Converter regras do banco
            var regras = new List<RegraDePublicoAlvo>();
            int linhaAtual = 2;

            foreach (var regraDaTela in publicoAlvo.Regras)
            {
                var regra = new RegraDePublicoAlvo(regraDaTela) { PublicoAlvoId = regraDaTela.PublicoAlvoId };
                linhaAtual = regraDaTela.Linha > linhaAtual ? regraDaTela.Linha : linhaAtual;
                regras.Add(regra);
                if (regraDaTela.Tipo == LgEnum.EnumTipoDeEntidade.UsuarioIncluir)
                {
                    // After a specific-person rule, the counter moves past that rule's line, but
                    // never below the running maximum.
                    linhaAtual = regraDaTela.Linha + 1 > linhaAtual ? regraDaTela.Linha + 1 : linhaAtual;
                }
            }


            //Converter itens do excel e adicionar
            //Regra para bloco.
            foreach (var itemImportado in listaItensImportacao)
            {
                // The new line number is written back onto the caller's import item, because
                // ConverterRegraImportacaoParaRegraPublicoAlvo stamps every rule it creates with
                // item.Linha.
                itemImportado.Linha = ++linhaAtual;
                var regrasConvertidas = ConverterRegraImportacaoParaRegraPublicoAlvo(publicoAlvo.Id, itemImportado);
                foreach (var regraNoBloco in regrasConvertidas)
                {
                    // A rule is skipped when one with the same line, type, value type and value is
                    // already in the list, whether it came from the database or was added earlier
                    // in this loop.
                    if (!regras.Any(regraDoBanco => regraDoBanco.Linha == regraNoBloco.Linha && regraDoBanco.Tipo == regraNoBloco.Tipo && regraDoBanco.TipoDeValor == regraNoBloco.TipoDeValor && regraDoBanco.Valor == regraNoBloco.Valor))
                    {
                        regras.Add(regraNoBloco);
                    }

                }
            }

            publicoAlvoDaAPI.Regras = regras;
            return publicoAlvoDaAPI;
        }


        /// <summary>
        /// Builds a flat rule list where each imported row names a person by document type and
        /// number. Rows whose person is not found are reported in listaErros; found people are
        /// added as UsuarioIncluir rules on new lines. publicoAlvo.Regras must not be null.
        /// </summary>
        public static PublicoAlvoSimplificadoComRegras ConverterImportacaoDeUsuariosEspecificos<T>(PublicoAlvoSimplificadoComRegras publicoAlvo, List<UsuarioEspecificoImportacao> listaItensImportacao, List<ConceitoValidacaoImportacao> listaErros, LgService.LgFullService<T> servico) where T : Selsalio.Arquitetura.Model.BaseEntity
        {
            //Converter publico alvo
            var publicoAlvoDaAPI = new PublicoAlvoSimplificadoComRegras()
            {
                Id = publicoAlvo.Id,
                IdentificadorCliente = publicoAlvo.IdentificadorCliente,
                IdPai = publicoAlvo.IdPai,
                Ativo = publicoAlvo.Ativo,
                HierarquiaInterna = publicoAlvo.HierarquiaInterna,
                PossuiRegras = true,
                Tipo = publicoAlvo.Tipo,
                TipoDeConteudo = publicoAlvo.TipoDeConteudo,
                ConteudoId = publicoAlvo.ConteudoId,
                Visibilidade = publicoAlvo.Visibilidade
            };

            //Converter regras do banco
            var regras = new List<RegraDePublicoAlvo>();
            var linhaAtual = 2;

            foreach (var regraDaTela in publicoAlvo.Regras)
            {
                var regra = new RegraDePublicoAlvo(regraDaTela) { PublicoAlvoId = regraDaTela.PublicoAlvoId };
                regras.Add(regra);
                // Ends holding the higher of 2 and the largest existing line number. Unlike the
                // rule import, there is no extra bump for UsuarioIncluir rules here.
                linhaAtual = regraDaTela.Linha > linhaAtual ? regraDaTela.Linha : linhaAtual;
            }

            //Converter itens do excel e adicionar
            foreach (UsuarioEspecificoImportacao itemImportado in listaItensImportacao)
            {
                // Returns null when no user matches the document, or when the match is not a
                // Usuario.
                var regra = ConverterUsuarioEspecificoImportacaoParaRegraPublicoAlvo(publicoAlvo.Id, itemImportado, servico);

                if (regra is null)
                {
                    // The error records the spreadsheet row's own Linha and Conceito, with the
                    // message taken from the service resource "usuarioNaoEncontrado".
                    var erro = new ConceitoValidacaoImportacao()
                    {
                        Conceito = itemImportado.Conceito,
                        Linha = itemImportado.Linha,
                        Mensagem = servico.ObtenhaResource("usuarioNaoEncontrado")
                    };
                    listaErros.Add(erro);
                }
                else
                {
                    // The duplicate check ignores Linha, so a person already present on any line,
                    // or imported twice, is skipped without any error.
                    if (!regras.Any(regraDoBanco => regraDoBanco.Tipo == regra.Tipo && regraDoBanco.TipoDeValor == regra.TipoDeValor && regraDoBanco.Valor == regra.Valor))
                    {
                        regra.Linha = ++linhaAtual;
                        regras.Add(regra);
                    }


                }

            }
            // Every rule leaves with Id 0, including those copied from the existing list.
            regras.ForEach(regra => regra.Id = 0);
            publicoAlvoDaAPI.Regras = regras;

            return publicoAlvoDaAPI;
        }

        /// <summary>
        /// Maps one API rule to a screen item, carrying SeguirVisibilidade over as
        /// ManterVisibilidade. Mandatorio and InscricaoAutomatica are not copied, because on the
        /// screen they belong to the line.
        /// </summary>
        private static Iten ConverterRegraAPIParaIten(RegraDePublicoAlvo regra)
        {
            var retorno = new Iten()
            {
                Id = regra.Id,
                PublicoAlvoId = regra.PublicoAlvoId,
                Linha = regra.Linha,
                Ordem = regra.Ordem,
                Tipo = regra.Tipo,
                TipoDeValor = regra.TipoDeValor,
                TipoDeValorNome = regra.TipoDeValorNome,
                Valor = regra.Valor,
                NomeValor = regra.NomeValor,
                ConsiderarHierarquia = regra.ConsiderarHierarquia,
                ManterVisibilidade = regra.SeguirVisibilidade
            };
            return retorno;
        }

        /// <summary>
        /// Turns one imported row into up to five rules, for Empresa, Cargo, Departamento,
        /// NivelDeCargo and Unidade. All share the row's Linha, and none is mandatory or
        /// auto-enrolled. For each field, a code that parses to a positive integer gives an
        /// Identificador rule holding the normalised number, so "007" becomes "7". Otherwise the
        /// rule becomes a Contem match on the name.
        /// </summary>
        private static List<RegraDePublicoAlvo> ConverterRegraImportacaoParaRegraPublicoAlvo(int idPublicoAlvo, RegrasImportacao item)
        {
            var retorno = new List<RegraDePublicoAlvo>();
            var empresa = new RegraDePublicoAlvo() { InscricaoAutomatica = false, Mandatorio = false, PublicoAlvoId = idPublicoAlvo, Tipo = LgEnum.EnumTipoDeEntidade.Empresa, Linha = item.Linha };
            var cargo = new RegraDePublicoAlvo() { InscricaoAutomatica = false, Mandatorio = false, PublicoAlvoId = idPublicoAlvo, Tipo = LgEnum.EnumTipoDeEntidade.Cargo, Linha = item.Linha };
            var nivelCargo = new RegraDePublicoAlvo() { InscricaoAutomatica = false, Mandatorio = false, PublicoAlvoId = idPublicoAlvo, Tipo = LgEnum.EnumTipoDeEntidade.NivelDeCargo, Linha = item.Linha };
            var departamento = new RegraDePublicoAlvo() { InscricaoAutomatica = false, Mandatorio = false, PublicoAlvoId = idPublicoAlvo, Tipo = LgEnum.EnumTipoDeEntidade.Departamento, Linha = item.Linha };
            var unidade = new RegraDePublicoAlvo() { InscricaoAutomatica = false, Mandatorio = false, PublicoAlvoId = idPublicoAlvo, Tipo = LgEnum.EnumTipoDeEntidade.Unidade, Linha = item.Linha };

            // A failed parse leaves the code at 0, so "abc", "0" and "-3" all fall through to the
            // name branch.
            int.TryParse(item.EmpresaCodigo, out int codigoEmpresa);
            if (codigoEmpresa > 0)
            {
                empresa.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Identificador;
                empresa.Valor = codigoEmpresa.ToString();
            }
            else
            {
                empresa.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Contem;
                empresa.Valor = item.EmpresaNome;
            }

            int.TryParse(item.CargoCodigo, out int codigoCargo);
            if (codigoCargo > 0)
            {
                cargo.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Identificador;
                cargo.Valor = codigoCargo.ToString();
            }
            else
            {
                cargo.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Contem;
                cargo.Valor = item.CargoNome;
            }

            int.TryParse(item.DepartamentoCodigo, out int codigoDepartamento);
            if (codigoDepartamento > 0)
            {
                departamento.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Identificador;
                departamento.Valor = codigoDepartamento.ToString();
            }
            else
            {
                departamento.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Contem;
                departamento.Valor = item.DepartamentoNome;
            }

            int.TryParse(item.NivelCargoCodigo, out int codigoNivelCargo);
            if (codigoNivelCargo > 0)
            {
                nivelCargo.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Identificador;
                nivelCargo.Valor = codigoNivelCargo.ToString();
            }
            else
            {
                nivelCargo.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Contem;
                nivelCargo.Valor = item.NivelCargoNome;
            }

            int.TryParse(item.UnidadeCodigo, out int codigoUnidade);
            if (codigoUnidade > 0)
            {
                unidade.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Identificador;
                unidade.Valor = codigoUnidade.ToString();
            }
            else
            {
                unidade.TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Contem;
                unidade.Valor = item.UnidadeNome;
            }

            // Only rules whose value is not null or blank are kept, so a field with no usable code
            // and no name produces no rule. Results are in the order Empresa, Cargo, Departamento,
            // NivelDeCargo, Unidade.
            if (!string.IsNullOrWhiteSpace(empresa.Valor))
            {
                retorno.Add(empresa);
            }
            if (!string.IsNullOrWhiteSpace(cargo.Valor))
            {
                retorno.Add(cargo);
            }
            if (!string.IsNullOrWhiteSpace(departamento.Valor))
            {
                retorno.Add(departamento);
            }
            if (!string.IsNullOrWhiteSpace(nivelCargo.Valor))
            {
                retorno.Add(nivelCargo);
            }
            if (!string.IsNullOrWhiteSpace(unidade.Valor))
            {
                retorno.Add(unidade);
            }

            return retorno;
        }

        /// <summary>
        /// Builds a UsuarioIncluir rule of type Identificador. It looks up the user through
        /// UsuarioPorDocumentoSpec with the row's document type and number, and stores the person's
        /// IdPessoa as the value. It returns null when nothing matches.
        /// </summary>
        private static RegraDePublicoAlvo ConverterUsuarioEspecificoImportacaoParaRegraPublicoAlvo<T>(int idPublicoAlvo, UsuarioEspecificoImportacao item, LgService.LgFullService<T> servico) where T : Selsalio.Arquitetura.Model.BaseEntity
        {
            var regraUsuario = new RegraDePublicoAlvo() { InscricaoAutomatica = false, Mandatorio = false, PublicoAlvoId = idPublicoAlvo, Linha = item.Linha, Tipo = LgEnum.EnumTipoDeEntidade.UsuarioIncluir, TipoDeValor = LgEnum.EnumTipoDeValorDePublicoAlvo.Identificador };

            var especificacao = SpecFactory.Create<UsuarioPorDocumentoSpec>(servico).DefineParameters(item.TipoDocumento, item.Documento);
            var usuario = especificacao.FirstOrDefault() as Usuario;

            if (usuario != null)
            {
                regraUsuario.Valor = usuario.IdPessoa.ToString();
                return regraUsuario;
            }

            return null;
        }

        private static Principais ObterLinhaPrincipal(IEnumerable<RegraDePublicoAlvo> regrasDaAPI, out List<RegraDePublicoAlvo> regrasSecundarias)
        {
            var principais = new Principais();
            regrasSecundarias = new List<RegraDePublicoAlvo>();
            var regrasAgrupadas = regrasDaAPI.GroupBy(regra => new { regra.Tipo, regra.TipoDeValor, regra.Valor });
            var linhasAgrupadas = regrasDaAPI.GroupBy(regra => regra.Linha);
            foreach (var regrasDoBloco in regrasAgrupadas)
            {
                if (regrasDoBloco.Count() == linhasAgrupadas.Count() && regrasDoBloco.Any(regra => regra.Linha == 1))
                {
                    // These flags are reassigned for each main condition, so the last main group
                    // decides them for the whole line.
                    principais.Mandatorio = regrasDoBloco.All(x => x.Mandatorio);
                    principais.InscricaoAutomatica = regrasDoBloco.All(x => x.InscricaoAutomatica);
                    // GroupBy keeps input order inside a group, so the main item takes its Id and
                    // other fields from the earliest matching rule.
                    var primeiraRegra = regrasDoBloco.First();
                    var item = ConversorPublicoAlvo.ConverterRegraAPIParaIten(primeiraRegra);
                    principais.Itens.Add(item);
                }
                else
                {
                    regrasSecundarias.AddRange(regrasDoBloco);
                }
            }

            return principais;
        }

        /// <summary>
        /// Groups the leftover rules by Linha and turns each line other than 1 into a Secondary,
        /// ordered by each line's first appearance. A line's flags are true only when every rule on
        /// that line has them, and its items are sorted by Ordem.
        /// </summary>
        private static List<Secundaria> ObterLinhasSecundarias(IEnumerable<RegraDePublicoAlvo> regrasDaAPI)
        {
            var linhasSecundarias = new List<Secundaria>();
            var linhasAgrupadas = regrasDaAPI.GroupBy(regra => regra.Linha);

            foreach (var linhaAPI in linhasAgrupadas)
            {
                if (linhaAPI.Key != 1)
                {
                    var linhaTela = new Secundaria();
                    var secMandatoria = linhaAPI.All(regraDaLinha => regraDaLinha.Mandatorio);
                    var secInscricaoAutomatica = linhaAPI.All(regraDaLinha => regraDaLinha.InscricaoAutomatica);

                    foreach (var valorDaLinha in linhaAPI)
                    {
                        var item = ConversorPublicoAlvo.ConverterRegraAPIParaIten(valorDaLinha);
                        linhaTela.Itens.Add(item);
                    }

                    linhaTela.Mandatorio = secMandatoria;
                    linhaTela.InscricaoAutomatica = secInscricaoAutomatica;
                    linhaTela.Itens = linhaTela.Itens.OrderBy(regra => regra.Ordem).ToList();

                    linhasSecundarias.Add(linhaTela);
                }
            }

            return linhasSecundarias;
        }

        private static List<RegraDePublicoAlvo> ObterRegrasGerais(Principais regrasPrincipais)
        {
            regrasPrincipais = regrasPrincipais ?? new Principais();
            var regrasGerais = new List<RegraDePublicoAlvo>();
            foreach (var item in regrasPrincipais.Itens)
            {
                var regra = new RegraDePublicoAlvo()
                {
                    Id = item.Id,
                    PublicoAlvoId = item.PublicoAlvoId,
                    InscricaoAutomatica = regrasPrincipais.InscricaoAutomatica,
                    Mandatorio = regrasPrincipais.Mandatorio,
                    Ordem = (int)item.Tipo,
                    Linha = 1,
                    Tipo = item.Tipo,
                    TipoDeValor = item.TipoDeValor,
                    TipoDeValorNome = item.TipoDeValorNome,
                    Valor = item.Valor,
                    NomeValor = item.NomeValor,
                    ConsiderarHierarquia = item.ConsiderarHierarquia,
                    SeguirVisibilidade = item.ManterVisibilidade
                };
                regrasGerais.Add(regra);
            }
            return regrasGerais;
        }

        /// <summary>
        /// Numbers the secondaries 2, 3 and so on in list order and emits their rules. When general
        /// rules exist, a line's flags are true if every general rule has the flag or if the
        /// secondary itself has it. For example, general rules that are all mandatory make every
        /// secondary mandatory even when the secondary is not. With no general rules, the
        /// secondary's own flags are used.
        /// </summary>
        private static List<RegraDePublicoAlvo> ObterRegrasEspecificas(IEnumerable<Secundaria> regrasSecundarias, IEnumerable<RegraDePublicoAlvo> regrasGerais)
        {
            regrasSecundarias = regrasSecundarias ?? new List<Secundaria>();
            regrasGerais = regrasGerais ?? new List<RegraDePublicoAlvo>();
            var regrasEspecificas = new List<RegraDePublicoAlvo>();
            var linha = 2;

            foreach (var secundaria in regrasSecundarias)
            {
                bool mandatorio = false;
                bool inscricaoAutomatica = false;

                if (regrasGerais.Any())
                {
                    mandatorio = regrasGerais.All(regra => regra.Mandatorio) || secundaria.Mandatorio;
                    inscricaoAutomatica = regrasGerais.All(regra => regra.InscricaoAutomatica) || secundaria.InscricaoAutomatica;
                }
                else
                {
                    mandatorio = secundaria.Mandatorio;
                    inscricaoAutomatica = secundaria.InscricaoAutomatica;
                }

                // A line holding a specific person does not receive copies of the general
                // conditions. Any other line gets each general rule restamped with this line's
                // number and flags.
                if (!secundaria.Itens.Any(regra => regra.Tipo == LgEnum.EnumTipoDeEntidade.UsuarioIncluir))
                {
                    foreach (var regraGeral in regrasGerais)
                    {
                        RegraDePublicoAlvo regra = new RegraDePublicoAlvo()
                        {
                            Id = regraGeral.Id,
                            InscricaoAutomatica = inscricaoAutomatica,
                            Linha = linha,
                            Mandatorio = mandatorio,
                            NomeValor = regraGeral.NomeValor,
                            Ordem = (int)regraGeral.Tipo,
                            PublicoAlvoId = regraGeral.PublicoAlvoId,
                            Tipo = regraGeral.Tipo,
                            TipoDeValor = regraGeral.TipoDeValor,
                            TipoDeValorNome = regraGeral.TipoDeValorNome,
                            Valor = regraGeral.Valor,
                            ConsiderarHierarquia = regraGeral.ConsiderarHierarquia,
                            SeguirVisibilidade = regraGeral.SeguirVisibilidade
                        };

                        regrasEspecificas.Add(regra);
                    }
                }


                foreach (var item in secundaria.Itens)
                {
                    var regraEspecifica = new RegraDePublicoAlvo()
                    {
                        Id = item.Id,
                        PublicoAlvoId = item.PublicoAlvoId,
                        InscricaoAutomatica = inscricaoAutomatica,
                        Mandatorio = mandatorio,
                        Linha = linha,
                        Ordem = (int)item.Tipo,
                        Tipo = item.Tipo,
                        TipoDeValor = item.TipoDeValor,
                        TipoDeValorNome = item.TipoDeValorNome,
                        Valor = item.Valor,
                        NomeValor = item.NomeValor,
                        ConsiderarHierarquia = item.ConsiderarHierarquia,
                        SeguirVisibilidade = item.ManterVisibilidade
                    };

                    // An item is dropped when the same line already holds the same type, value
                    // type and value, for example an item that repeats a copied general rule.
                    if (!regrasEspecificas.Exists(regra => regra.Linha == regraEspecifica.Linha && regra.Tipo == regraEspecifica.Tipo && regra.TipoDeValor == regraEspecifica.TipoDeValor && regra.Valor == regraEspecifica.Valor))
                    {
                        regrasEspecificas.Add(regraEspecifica);
                    }
                }
                // The number advances for every secondary, even one that produced no rules, so
                // line numbers follow list positions.
                linha++;
            }
            return regrasEspecificas;
        }
    }
}
