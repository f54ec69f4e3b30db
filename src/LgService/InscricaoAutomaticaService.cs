/*
 * Creates automatic enrollment records that link a content item, by id and type, to target
 * audiences. When the incoming record's audience has a non-blank hierarchy, one record is added
 * for each audience that PublicoAlvoService returns as inferior to it. Otherwise a single copy is
 * added for that same audience.
 */
using LgEnumeradores;
using LgModel;
using System;

namespace LgService
{
    public class InscricaoAutomaticaService : LgFullService<InscricaoAutomatica>
    {
        public Object Adicionar(InscricaoAutomatica registroDeInscricaoAutomatica)
        {

            // PublicoAlvo must be loaded on the incoming record, since a null navigation throws
            // here before any record is built.
            if (!string.IsNullOrWhiteSpace(registroDeInscricaoAutomatica.PublicoAlvo.Hierarquia))
            {
               var publicosAlvoFilhos = PublicoAlvoService.ObterPublicosAlvoInferiores(registroDeInscricaoAutomatica.IdPublicoAlvo);
                foreach(PublicoAlvo publicoAlvoFilho in publicosAlvoFilhos)
                {
                    
                    InscricaoAutomatica nova = new InscricaoAutomatica
                    {
                        IdConteudo = registroDeInscricaoAutomatica.IdConteudo,
                        TipoConteudo = registroDeInscricaoAutomatica.TipoConteudo,
                        IdPublicoAlvo = publicoAlvoFilho.Id
                    };

                    Add(nova);
                   
                }
              
            }

            else
            {
                    InscricaoAutomatica nova = new InscricaoAutomatica
                    {
                        IdConteudo = registroDeInscricaoAutomatica.IdConteudo,
                        TipoConteudo = registroDeInscricaoAutomatica.TipoConteudo,
                        IdPublicoAlvo = registroDeInscricaoAutomatica.IdPublicoAlvo
                    };

                   Add(nova);

            }

             
            // The caller gets back its own input, not any of the records passed to Add.
            return registroDeInscricaoAutomatica;
        }


    }
}
