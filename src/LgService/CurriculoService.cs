/*
 * Finds or creates a user's Curriculo. Find chooses its lookup by whether the entity already has
 * an Id. Cadastrar uses Find to return an existing résumé before building a new one. A new one
 * gets six Portifolio child records added through their services, their Ids copied into the
 * Curriculo's key fields, AtualizadoEm stamped, and the Curriculo added.
 */
using LgModel;
using LgValidation;
using LgEspecificacoes;
using System;
using System.Collections.Generic;
using LgStatic;
using Selsalio.Arquitetura.Extensions;
using Selsalio.Arquitetura.Specifications;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace LgService
{
    public class CurriculoService : LgFullService<Curriculo>
    {
        public new CurriculoValidation Validation => base.Validation as CurriculoValidation;

        /// <summary>
        /// An Id of 0 means a lookup by IdUsuario that may return null with no validation; any
        /// other Id is looked up directly and a missing row goes to ValideEntidadeNaoEncontrada.
        /// </summary>
        public override Curriculo Find(Curriculo entity, bool checkId = true)
        {
            Curriculo retorno = null;

            if (entity.Id == 0)
            {
                var spec = CreateSpec<CurriculoPorIdUsuarioSpec>();
                // IdUsuario is wrapped in a one-item list because the spec takes a list of user
                // ids; the first match is used.
                spec.DefineParameters(new List<int> {entity.IdUsuario});
                retorno = spec.FirstOrDefault() as Curriculo;
            }
            else
            {
                var spec = CreateSpec<SpecFindById<Curriculo>>();
                spec.DefineParameters(entity.Id);
                retorno = spec.FirstOrDefault() as Curriculo;
                Validation.ValideEntidadeNaoEncontrada(retorno, entity.Id);
            }

            return retorno;
        }

        internal object Cadastrar(Curriculo entidade)
        {
            try
            {
                // For a new entity with Id 0 this checks whether the user already has a Curriculo;
                // if so it is returned unchanged, so repeat calls for one user do not create a
                // second one.
                var curriculoExiste = Find(entidade, false);

                if (curriculoExiste != null) return curriculoExiste;
              
                // The nickname is the Nome of the Usuario whose IdPessoa equals
                // entidade.IdUsuario; when no row matches it may be null and is stored as Apelido
                // unchanged.
                var specApelido = CreateSpec<UsuarioNomePorIdSpec>();
                specApelido.DefineParameters(entidade.IdUsuario);
                var entidadeApelido = specApelido.FirstOrDefault() as string;

                entidade.PortifolioDadosPessoais = new PortifolioDadosPessoais
                                                        {
                                                            IdUsuario = entidade.IdUsuario,
                                                            Apelido = entidadeApelido
                                                        };
                entidade.PortifolioDadosInternos = new PortifolioDadosInternos
                                                        {
                                                            IdUsuario = entidade.IdUsuario
                                                        };
                entidade.PortifolioContato = new PortifolioContato
                                                        {
                                                            IdUsuario = entidade.IdUsuario
                                                        };
                // PortifolioInteresses and PortifolioHistoricoProfissionalExterno are created
                // without IdUsuario, unlike the other four children.
                entidade.PortifolioInteresses = new PortifolioInteresses();
                entidade.PortifolioHistoricoProfissionalInterno = new PortifolioHistoricoProfissionalInterno
                                                                        {
                                                                            IdUsuario = entidade.IdUsuario
                                                                        };
                entidade.PortifolioHistoricoProfissionalExterno = new PortifolioHistoricoProfissionalExterno();

                // Each child is replaced by the object its service's Add returns, and the Id
                // fields below are read from those returned objects.
                entidade.PortifolioDadosPessoais = PortifolioDadosPessoaisService.Add(entidade.PortifolioDadosPessoais);
                entidade.PortifolioDadosInternos = PortifolioDadosInternosService.Add(entidade.PortifolioDadosInternos);
                entidade.PortifolioContato = PortifolioContatoService.Add(entidade.PortifolioContato);
                entidade.PortifolioHistoricoProfissionalInterno = PortifolioHistoricoProfissionalInternoService.Add(entidade.PortifolioHistoricoProfissionalInterno);
                entidade.PortifolioInteresses = PortifolioInteressesService.Add(entidade.PortifolioInteresses);
                entidade.PortifolioHistoricoProfissionalExterno = PortifolioHistoricoProfissionalExternoService.Add(entidade.PortifolioHistoricoProfissionalExterno);

                entidade.IdContato = entidade.PortifolioContato.Id;
                entidade.IdDadosInternos = entidade.PortifolioDadosInternos.Id;
                entidade.IdDadosPessoais = entidade.PortifolioDadosPessoais.Id;
                entidade.IdInteresse = entidade.PortifolioInteresses.Id;
                entidade.IdHistoricoProfissionalExterno = entidade.PortifolioHistoricoProfissionalExterno.Id;
                entidade.IdHistoricoProfissionalInterno = entidade.PortifolioHistoricoProfissionalInterno.Id;

				// Local server time via DateTime.Now.
				entidade.AtualizadoEm = DateTime.Now;

                // No SaveChanges is called in this method; it returns whatever Add gives back.
                Curriculo retorno = Add(entidade);

                return retorno;
            }
            catch(Selsalio.Arquitetura.Validation.ContextLgValidationException excecao) 
            {
                throw excecao;
            }
            catch (Exception excecao)
            {
                // Validation errors pass through unchanged; any other error becomes a plain
                // Exception holding only its message.
                throw new Exception(excecao.Message);
            }
        }
    }
}
