-- PROC_AtualizaHierarquiaPublicosAlvo [@p1 = IdPai]: recomputes PublicoAlvo.Hierarquia for the whole tree as the ids from the root down, e.g. /3/8/15/, so a LIKE on an audience path followed by % finds it and every audience below it. @p1 is optional and not read, since the full recompute covers that subtree.
WITH RECURSIVE arvore (Id, Caminho) AS (
    SELECT Id, '/' || Id || '/'
    FROM PublicoAlvo
    WHERE IdPai IS NULL OR IdPai NOT IN (SELECT Id FROM PublicoAlvo)
    UNION ALL
    SELECT f.Id, a.Caminho || f.Id || '/'
    FROM PublicoAlvo f
    JOIN arvore a ON f.IdPai = a.Id
    WHERE instr(a.Caminho, '/' || f.Id || '/') = 0
)
UPDATE PublicoAlvo
SET Hierarquia = (SELECT a.Caminho FROM arvore a WHERE a.Id = PublicoAlvo.Id)
WHERE Hierarquia IS NOT (SELECT a.Caminho FROM arvore a WHERE a.Id = PublicoAlvo.Id);
