-- PROC_T_EmpresaCargoNivelTraducao @p1 = IdEmpresaCargoNivel: deletes and rebuilds the T_EmpresaCargoNivelTraducao rows of that IdEmpresaCargoNivel (every IdEmpresaCargoNivel when @p1 is NULL) from EmpresaCargoNivelTraducao, one row per Idioma. A language without a translation gets the name in the first Idioma, else any name.
DELETE FROM T_EmpresaCargoNivelTraducao WHERE @p1 IS NULL OR IdEmpresaCargoNivel = @p1;
INSERT INTO T_EmpresaCargoNivelTraducao (IdEmpresaCargoNivel, IdIdioma, Nome)
SELECT e.Chave, i.Id,
    COALESCE(
        (SELECT t.Nome FROM EmpresaCargoNivelTraducao t WHERE t.IdEmpresaCargoNivel = e.Chave AND t.IdIdioma = i.Id ORDER BY t.Id DESC LIMIT 1),
        (SELECT t.Nome FROM EmpresaCargoNivelTraducao t WHERE t.IdEmpresaCargoNivel = e.Chave ORDER BY CASE WHEN t.IdIdioma = (SELECT MIN(Id) FROM Idioma) THEN 0 ELSE 1 END, t.Id LIMIT 1))
FROM (SELECT DISTINCT IdEmpresaCargoNivel AS Chave FROM EmpresaCargoNivelTraducao WHERE @p1 IS NULL OR IdEmpresaCargoNivel = @p1) e
CROSS JOIN Idioma i;
