/*
 * Reads, edits, creates and deletes Cargo records together with their per-language CargoTraducao
 * names. Each write checks the referenced ids through CargoValidation, then writes the Cargo and
 * its translation rows and calls SaveChanges. Edit and create then run PROC_T_CargoTraducao with
 * the Cargo id. Every write records an audit entry unless testeMockado is true. Validation
 * exceptions are rethrown as they are.
 */
using Selsalio.Arquitetura.Specifications;
using LgEspecificacoes;
using LgModel;
using LgStatic;
using LgValidation;
using LgVModel;
using System;
using Selsalio.Arquitetura.Extensions;

namespace LgService
{
	public class CargoExtracurricularService : LgFullService<Cargo>
	{
		/// <summary>
		/// Typed view of the base validator; the as cast yields null if the base object is not a
		/// CargoValidation.
		/// </summary>
		public new CargoValidation Validation => base.Validation as CargoValidation;

		/// <summary>
		/// idIdioma is passed to the spec unchanged, null included, and a missing row is handed to
		/// ValideEntidadeNaoEncontrada with the requested id.
		/// </summary>
		public NomeIdNivelEmpresa Consultar(int id, int? idIdioma = null)
		{

			Validation.ValideIdMaiorQueZero(id);
			var spec = CreateSpec<CargoPorNomeIdNivelEmpresaSpec>();
			spec.DefinaPatametros(id, idIdioma);
			NomeIdNivelEmpresa cargoRetornado = FirstOrDefaultSelect<NomeIdNivelEmpresa>(spec);
			Validation.ValideEntidadeNaoEncontrada(cargoRetornado, id);

			return cargoRetornado;
		}

	  	/// <summary>
	  	/// Cargo, Empresa and, when NivelId is above zero, NivelDeCargo are all looked up before
	  	/// anything is written; returns true whenever no exception escapes.
	  	/// </summary>
	  	public object Editar(NomeIdNivelEmpresa cargoModel, bool testeMockado, int idUsuarioLogado = 2)
		{
			try
			{
				Validation.ValideIdMaiorQueZero(cargoModel.Id);
				Validation.ValideIdMaiorQueZero(cargoModel.EmpresaId);

				var specCargo = CreateSpec<SpecFindById<Cargo>>();
				specCargo.DefineParameters(cargoModel.Id);
				Cargo cargoExistente = (Cargo)FirstOrDefault(specCargo);
				Validation.ValideEntidadeNaoEncontrada(cargoExistente, cargoModel.Id);

				var specEmpresa = CreateSpec<SpecFindById<Empresa>>();
				specEmpresa.DefineParameters(cargoModel.EmpresaId);
				var empresa = specEmpresa.FirstOrDefault() as Empresa;
				Validation.ValideEntidadeNaoEncontrada(empresa, cargoModel.EmpresaId);

				// A NivelId of zero or below skips this check and is still copied to
				// IdEmpresaCargoNivel unchanged.
				if (cargoModel.NivelId > 0)
				{
					var specNivel = CreateSpec<SpecFindById<NivelDeCargo>>();
					specNivel.DefineParameters((int)cargoModel.NivelId);
					var nivel = specNivel.FirstOrDefault() as NivelDeCargo;
					Validation.ValideEntidadeNaoEncontrada(nivel, (int)cargoModel.NivelId);
				}

				cargoExistente.IdentificadorCliente = cargoModel.Identificador;
				cargoExistente.IdEmpresa = cargoModel.EmpresaId;
				cargoExistente.NivelSalarial = cargoModel.NivelSalarial;
				cargoExistente.IdEmpresaCargoNivel = cargoModel.NivelId;
				Cargo retorno = Update(cargoExistente);
				
				// Upsert for the current language: a missing CargoTraducao is added, and an
				// existing one has only Nome replaced.
				var specCargoTrad = CreateSpec<CargoTraducaoPorIdCargoSpec>();
				specCargoTrad.DefineParameters(cargoModel.Id, ObtenhaIdiomaCorrente().Id);
				CargoTraducao itemExistente = specCargoTrad.FirstOrDefault() as CargoTraducao;
				if (itemExistente == null)
				{
					CargoTraducaoService.Add(new CargoTraducao
					{
						IdCargo = cargoExistente.Id,
						Nome = cargoModel.Nome,
						IdIdioma = ObtenhaIdiomaCorrente().Id
					});
				}
				else
				{
					itemExistente.Nome = cargoModel.Nome;
					var retornoTraducao = CargoTraducaoService.Update(itemExistente);
				}

				// One SaveChanges commits the Cargo update and the translation change before the
				// procedure runs.
				SaveChanges();

				String sql = "EXEC PROC_T_CargoTraducao {0}";
				// The integer id is formatted into the command text, e.g. id 15 gives EXEC
				// PROC_T_CargoTraducao 15.
				sql = String.Format(sql, cargoExistente.Id);
				var res = Repository.ExecuteProcedure(sql);

				if(!testeMockado) LgStatic.Auditoria.RegistrarAuditoria(br.ixvanor.produto.core.dominio.Core.ObjetosValor.ModuloSistema.CargoExtracurricular, br.ixvanor.produto.core.dominio.Core.ObjetosValor.TipoConteudoAuditado.Cargo, cargoExistente.Id, br.ixvanor.produto.core.dominio.Core.ObjetosValor.AcoesAuditoria.Atualizar, idUsuarioLogado);

				return true;
			}
			catch (Selsalio.Arquitetura.Validation.ContextLgValidationException excecao)
			{
				throw excecao;
			}
			catch (Exception excecao)
			{
				throw excecao;
			}
		}
		
		/// <summary>
		/// Creates the Cargo and its name in the current language, and returns the new Cargo.
		/// </summary>
		internal object Cadastro(NomeIdNivelEmpresa cargo, bool testeMockado, int idUsuarioLogado = 2)
		{
			try
			{
				var idioma = ObtenhaIdiomaCorrente();

				var specEmpresa = CreateSpec<SpecFindById<Empresa>>();
				specEmpresa.DefineParameters(cargo.EmpresaId);
				var empresa = specEmpresa.FirstOrDefault() as Empresa;
				Validation.ValideEntidadeNaoEncontrada(empresa, cargo.EmpresaId);

				if (cargo.NivelId > 0)
				{
					var specNivel = CreateSpec<SpecFindById<NivelDeCargo>>();
					specNivel.DefineParameters((int)cargo.NivelId);
					var nivel = specNivel.FirstOrDefault() as NivelDeCargo;
					Validation.ValideEntidadeNaoEncontrada(nivel, (int)cargo.NivelId);
				}

				var cargoModel = new Cargo
				{
					IdEmpresa=cargo.EmpresaId,
					IdentificadorCliente = cargo.Identificador,
					IdEmpresaCargoNivel = cargo.NivelId,
					NivelSalarial = cargo.NivelSalarial
				};

				cargoModel = Add(cargoModel);
				// Saving before the translation is built means cargoModel.Id is read only after
				// the Cargo has been stored.
				SaveChanges();

				var cargoTraducao = new CargoTraducao
				{
					IdCargo = cargoModel.Id,
					Nome = cargo.Nome,
					IdIdioma = idioma.Id
				};

				CargoTraducaoService.Add(cargoTraducao);
				
				SaveChanges();

				String sql = "EXEC PROC_T_CargoTraducao {0}";
				sql = String.Format(sql, cargoModel.Id);
				var res = Repository.ExecuteProcedure(sql);

				if(!testeMockado) LgStatic.Auditoria.RegistrarAuditoria(br.ixvanor.produto.core.dominio.Core.ObjetosValor.ModuloSistema.CargoExtracurricular, br.ixvanor.produto.core.dominio.Core.ObjetosValor.TipoConteudoAuditado.Cargo, cargoModel.Id, br.ixvanor.produto.core.dominio.Core.ObjetosValor.AcoesAuditoria.Cadastrar, idUsuarioLogado);

				return cargoModel;
			}
			catch (Selsalio.Arquitetura.Validation.ContextLgValidationException excecao)
			{
				throw excecao;
			}
			catch (Exception excecao)
			{
				// Non-validation errors are rethrown as a new plain Exception that carries only
				// the original message.
				throw new Exception(excecao.Message);
			}	
		}

		internal object Deletar(int idCargo, bool testeMockado, int idUsuarioLogado = 2)
		{
			try
			{
				Cargo cargo = Validation.Deletar(idCargo);
				// Both translation sets matching idCargo are removed and saved before the Cargo
				// itself is removed.
				var spec = CreateSpec<CargoT_TraducaoPorIdCargoSpec>();
				spec.DefineParameters(idCargo);
				T_CargoTraducaoService.RemoveRange(spec);
				var specCargoTrad = CreateSpec<CargoTraducaoPorIdCargoSpec>();
				specCargoTrad.DefineParameters(idCargo);
				CargoTraducaoService.RemoveRange(specCargoTrad);
				SaveChanges();
				// Remove saves the deletion of the position itself.
				Cargo Retorno = Remove(cargo);

				if(!testeMockado) LgStatic.Auditoria.RegistrarAuditoria(br.ixvanor.produto.core.dominio.Core.ObjetosValor.ModuloSistema.CargoExtracurricular, br.ixvanor.produto.core.dominio.Core.ObjetosValor.TipoConteudoAuditado.Cargo, cargo.Id, br.ixvanor.produto.core.dominio.Core.ObjetosValor.AcoesAuditoria.Deletar, idUsuarioLogado);

				return Retorno;
			}
			catch (Selsalio.Arquitetura.Validation.ContextLgValidationException excecao)
			{
				throw excecao;
			}
			catch (Exception excecao)
			{
				throw excecao;
			}
		}
	}
}
