-- PROC_T_EmpresaUnidadeTraducao @p1 = IdEmpresaUnidade: deletes and rebuilds the T_EmpresaUnidadeTraducao rows of that IdEmpresaUnidade (every IdEmpresaUnidade when @p1 is NULL) from EmpresaUnidadeTraducao, one row per Idioma. A language without a translation gets the name in the first Idioma, else any name.
DELETE FROM T_EmpresaUnidadeTraducao WHERE @p1 IS NULL OR IdEmpresaUnidade = @p1;
INSERT INTO T_EmpresaUnidadeTraducao (IdEmpresaUnidade, IdIdioma, Nome)
SELECT e.Chave, i.Id,
    COALESCE(
        (SELECT t.Nome FROM EmpresaUnidadeTraducao t WHERE t.IdEmpresaUnidade = e.Chave AND t.IdIdioma = i.Id ORDER BY t.Id DESC LIMIT 1),
        (SELECT t.Nome FROM EmpresaUnidadeTraducao t WHERE t.IdEmpresaUnidade = e.Chave ORDER BY CASE WHEN t.IdIdioma = (SELECT MIN(Id) FROM Idioma) THEN 0 ELSE 1 END, t.Id LIMIT 1))
FROM (SELECT DISTINCT IdEmpresaUnidade AS Chave FROM EmpresaUnidadeTraducao WHERE @p1 IS NULL OR IdEmpresaUnidade = @p1) e
CROSS JOIN Idioma i;
