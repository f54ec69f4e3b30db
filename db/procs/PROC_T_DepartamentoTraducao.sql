-- PROC_T_DepartamentoTraducao @p1 = IdDepartamento: deletes and rebuilds the T_DepartamentoTraducao rows of that IdDepartamento (every IdDepartamento when @p1 is NULL) from DepartamentoTraducao, one row per Idioma. A language without a translation gets the name in the first Idioma, else any name.
DELETE FROM T_DepartamentoTraducao WHERE @p1 IS NULL OR IdDepartamento = @p1;
INSERT INTO T_DepartamentoTraducao (IdDepartamento, IdIdioma, Nome)
SELECT e.Chave, i.Id,
    COALESCE(
        (SELECT t.Nome FROM DepartamentoTraducao t WHERE t.IdDepartamento = e.Chave AND t.IdIdioma = i.Id ORDER BY t.Id DESC LIMIT 1),
        (SELECT t.Nome FROM DepartamentoTraducao t WHERE t.IdDepartamento = e.Chave ORDER BY CASE WHEN t.IdIdioma = (SELECT MIN(Id) FROM Idioma) THEN 0 ELSE 1 END, t.Id LIMIT 1))
FROM (SELECT DISTINCT IdDepartamento AS Chave FROM DepartamentoTraducao WHERE @p1 IS NULL OR IdDepartamento = @p1) e
CROSS JOIN Idioma i;
