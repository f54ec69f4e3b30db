-- PROC_AtualizaHierarquiaDepartamento (no arguments): recomputes Departamento.Hierarquia for the whole tree as the ids from the root down, e.g. /3/8/15/, which VPosicao.HierarquiaDepartamento carries and the StartsWith and Contains filters match against.
WITH RECURSIVE arvore (Id, Caminho) AS (
    SELECT Id, '/' || Id || '/'
    FROM Departamento
    WHERE IdPai IS NULL OR IdPai NOT IN (SELECT Id FROM Departamento)
    UNION ALL
    SELECT f.Id, a.Caminho || f.Id || '/'
    FROM Departamento f
    JOIN arvore a ON f.IdPai = a.Id
    WHERE instr(a.Caminho, '/' || f.Id || '/') = 0
)
UPDATE Departamento
SET Hierarquia = (SELECT a.Caminho FROM arvore a WHERE a.Id = Departamento.Id)
WHERE Hierarquia IS NOT (SELECT a.Caminho FROM arvore a WHERE a.Id = Departamento.Id);
