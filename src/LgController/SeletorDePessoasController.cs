/*
 * Exposes the SeletorDePessoasPublicoAlvoService held by the base controller through a typed
 * Service property and declares no actions of its own.
 */
using LgEntidades;
using LgEnumeradores;
using LgAtributos;
using LgModel;
using LgService;
using System.Web.Mvc;
namespace LgController
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
	public class SeletorDePessoasController : LgBaseSemEntidadeControlador<SeletorDePessoasPublicoAlvoService> {
        
        public SeletorDePessoasPublicoAlvoService Service => base.Service;

	}
}
