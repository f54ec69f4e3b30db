-- PROC_AtualizarIdsCursosVisiveis @p1 = IdUsuario or NULL for all, @p2 = Curso.Id: nothing in this code reads a visible-ids cache, so this only computes, without storing it, which users can see Curso @p2 (every non-dismissed user when it is Publico, else those with an open membership in an active audience it is restricted to).
SELECT DISTINCT u.IdPessoa AS IdUsuario, c.Id AS IdConteudo
FROM Curso c
JOIN Usuario u ON (@p1 IS NULL OR u.IdPessoa = @p1) AND COALESCE(u.Status, '') <> 'Demitido'
WHERE c.Id = @p2
  AND (c.Visibilidade = 'Publico'
       OR EXISTS (SELECT 1
                  FROM UsuarioPublicoAlvo upa
                  JOIN PublicoAlvo pa ON pa.Id = upa.IdPublicoAlvo
                  WHERE upa.IdUsuario = u.IdPessoa
                    AND upa.DataFinal IS NULL
                    AND pa.Ativo = 1 AND pa.Excluido = 0
                    AND (pa.Id IN (SELECT r.IdPublicoAlvo FROM CursoRestritoPara r WHERE r.IdCurso = c.Id)
                         OR (pa.ConteudoId = c.Id AND pa.TipoDeConteudo IN (1, 2)))));
