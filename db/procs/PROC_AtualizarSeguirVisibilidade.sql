-- PROC_AtualizarSeguirVisibilidade @p1 = IdUsuario or NULL for all, @p2 = IdPublicoAlvo: refreshes SeguirVisibilidade and PrazoVisibilidadeEmDias of the open memberships of that audience from its rules (manter_visibilidade) and ConfiguracoesProduto. Nothing here reads a separate result, so this is the nearest real work.
UPDATE UsuarioPublicoAlvo
SET SeguirVisibilidade = CASE
        WHEN COALESCE((SELECT cp.PermitirManterVisibilidadeEmConteudosEmAndamento FROM ConfiguracoesProduto cp ORDER BY cp.Id LIMIT 1), 0) = 1
             AND EXISTS (SELECT 1 FROM RegraDePublicoAlvo r WHERE r.PublicoAlvoId = UsuarioPublicoAlvo.IdPublicoAlvo AND r.SeguirVisibilidade = 1)
        THEN 1 ELSE 0 END,
    PrazoVisibilidadeEmDias = CASE
        WHEN COALESCE((SELECT cp.PermitirManterVisibilidadeEmConteudosEmAndamento FROM ConfiguracoesProduto cp ORDER BY cp.Id LIMIT 1), 0) = 1
             AND EXISTS (SELECT 1 FROM RegraDePublicoAlvo r WHERE r.PublicoAlvoId = UsuarioPublicoAlvo.IdPublicoAlvo AND r.SeguirVisibilidade = 1)
        THEN (SELECT cp.PrazoVisibilidadeEmDias FROM ConfiguracoesProduto cp ORDER BY cp.Id LIMIT 1) ELSE NULL END
WHERE DataFinal IS NULL
  AND (@p2 IS NULL OR IdPublicoAlvo = @p2)
  AND (@p1 IS NULL OR IdUsuario = @p1);
