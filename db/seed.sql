-- Rows a fresh database needs: languages, the pt-BR resource texts the code looks up by key, configuration keys, product settings and one administrator.
INSERT INTO Idioma (Id, Sigla) VALUES (1, 'pt-BR');
INSERT INTO Idioma (Id, Sigla) VALUES (2, 'en-US');
INSERT INTO Idioma (Id, Sigla) VALUES (3, 'es-ES');

INSERT INTO GlobalizationResources (ResourceName, ResourceValue, CultureName) VALUES
    ('administrador', 'Administrador', 'pt-BR'),
    ('usuario', 'Usuário', 'pt-BR'),
    ('usuarioExterno', 'Usuário externo', 'pt-BR'),
    ('masculino', 'Masculino', 'pt-BR'),
    ('feminino', 'Feminino', 'pt-BR'),
    ('publicoAlvo', 'Público-alvo', 'pt-BR'),
    ('organizacao', 'Organização', 'pt-BR'),
    ('diversos', 'Diversos', 'pt-BR'),
    ('usuariosEspecificos', 'Usuários específicos', 'pt-BR'),
    ('empresa', 'Empresa', 'pt-BR'),
    ('nivelDeCargo', 'Nível de cargo', 'pt-BR'),
    ('cargo', 'Cargo', 'pt-BR'),
    ('departamento', 'Departamento', 'pt-BR'),
    ('unidade', 'Unidade', 'pt-BR'),
    ('pais', 'País', 'pt-BR'),
    ('estado', 'Estado', 'pt-BR'),
    ('cidade', 'Cidade', 'pt-BR'),
    ('perfilDeusuario', 'Perfil de usuário', 'pt-BR'),
    ('sexo', 'Sexo', 'pt-BR'),
    ('Considerar', 'Considerar', 'pt-BR'),
    ('desconsiderar', 'Desconsiderar', 'pt-BR'),
    ('orgaoResponsavel', 'Órgão responsável', 'pt-BR'),
    ('centroDeCusto', 'Centro de custo', 'pt-BR'),
    ('Contem', 'Contém', 'pt-BR'),
    ('IniciaCom', 'Inicia com', 'pt-BR'),
    ('TerminaCom', 'Termina com', 'pt-BR'),
    ('Identificador', 'Igual a', 'pt-BR'),
    ('DiferenteTexto', 'Diferente de', 'pt-BR'),
    ('NaoEncontrado', 'Não encontrado', 'pt-BR'),
    ('AlunoNaoEncontradoException', 'Aluno não encontrado', 'pt-BR'),
    ('usuarioNaoEncontrado', 'Usuário não encontrado', 'pt-BR'),
    ('Documento', 'Documento', 'pt-BR'),
    ('tipoDocumento', 'Tipo de documento', 'pt-BR'),
    ('cargaHoraria', 'Carga horária', 'pt-BR'),
    ('linha', 'Linha', 'pt-BR'),
    ('conceito', 'Conceito', 'pt-BR'),
    ('mensagem', 'Mensagem', 'pt-BR'),
    ('planilhaNaoEncontradaOuDanificada', 'Planilha não encontrada ou danificada.', 'pt-BR'),
    ('publicoAlvoAtualizadosComSucesso', 'Públicos-alvo atualizados com sucesso.', 'pt-BR'),
    ('usuariosAtualizadosComSucesso', 'Usuários atualizados com sucesso.', 'pt-BR'),
    ('usuariosImportadosComSucesso', 'Usuários importados com sucesso.', 'pt-BR'),
    ('regrasImportadasComSucesso', 'Regras importadas com sucesso.', 'pt-BR'),
    ('campoObrigatorio', 'Campo obrigatório', 'pt-BR'),
    ('validacaoMaximoCaracteres', 'O campo deve ter no máximo {0} caracteres.', 'pt-BR'),
    ('templatePlanilhaInvalido', 'O modelo da planilha é inválido.', 'pt-BR'),
    ('regrasCabecalho', 'Cabeçalho da planilha de regras', 'pt-BR'),
    ('usuarioCabecalho', 'Cabeçalho da planilha de usuários', 'pt-BR'),
    ('OPublicoAlvoXComRegrasEstSendoUsadoNasRegrasDoSSeguinteSPublicoSAlvoYComRegras', 'O público-alvo {0} está sendo usado nas regras do(s) seguinte(s) público(s)-alvo: {1}', 'pt-BR'),
    ('OPublicoAlvoXVinculadoAConteudo', 'O público-alvo {0} está vinculado ao(s) conteúdo(s): {1}', 'pt-BR'),
    ('OPublicoAlvoXContemUsuariosVinculados', 'O público-alvo {0} contém usuários vinculados e não pode ser excluído.', 'pt-BR'),
    ('erroExcluirNivelDeCargoEmUso', 'Este nível de cargo já está sendo usado e não pode ser excluído.', 'pt-BR'),
    ('erroExcluirCargoSendoUtilizado', 'Este cargo já está sendo utilizado e não pode ser excluído.', 'pt-BR'),
    ('erroExcluirUnidadeSendoUtilizada', 'Esta unidade já está sendo utilizada e não pode ser excluída.', 'pt-BR'),
    ('recursoInvalido', 'Recurso inválido.', 'pt-BR'),
    ('recursoNaoEncontrado', 'Recurso não encontrado: {1} {2} (regra {0}).', 'pt-BR'),
    ('oValorDeveSerMaiorQueZero', 'O valor deve ser maior que zero.', 'pt-BR'),
    ('Ausente', 'Ausente', 'pt-BR'),
    ('Aprovado', 'Aprovado', 'pt-BR'),
    ('Cancelado', 'Cancelado', 'pt-BR'),
    ('Desistente', 'Desistente', 'pt-BR'),
    ('EmAndamento', 'Em andamento', 'pt-BR'),
    ('Reprovado', 'Reprovado', 'pt-BR'),
    ('SemConceito', 'Sem conceito', 'pt-BR'),
    ('Trancado', 'Trancado', 'pt-BR');

-- NovoProcessamentoPA = false keeps the synchronous (V1) audience processing.
INSERT INTO Configuracao (Modulo, Chave, Valor, Descricao) VALUES
    ('PublicoAlvo', 'NovoProcessamentoPA', 'false', 'Quando true, o processamento de públicos-alvo é enfileirado para a rotina (V2). Quando false, roda de forma síncrona (V1).'),
    ('PublicoAlvo', 'TimeoutVisibilidade', '60', 'Tempo limite, em segundos, dos comandos que gravam a visibilidade dos públicos-alvo.'),
    ('PublicoAlvo', 'QuantidadeInsercoesVisibilidade', '3000', 'Quantidade de usuários gravados por lote na visibilidade dos públicos-alvo.'),
    ('PublicoAlvo', 'UsarBulkCopyVisibilidade', 'false', 'Quando true, os usuários do público-alvo são gravados por SqlBulkCopy. Quando false, por INSERT em lotes.'),
    ('Trilha', 'IntervaloExecucaoRotinaEnvioEmailComunicadosTrilha', '1440', 'Intervalo, em minutos, entre execuções da rotina de envio de comunicados de trilha.');

INSERT INTO ConfiguracoesProduto (Id, PermitirManterVisibilidadeEmConteudosEmAndamento, PrazoVisibilidadeEmDias) VALUES (1, 0, 30);

-- The e-mail frame the stored contents (ConteudoEmail) are rendered into: {corpo} takes the body; no custom Template, so the default is used.
INSERT INTO ConfiguracaoTemplateEmail (Id, TemplatePadrao, Template) VALUES
    (1, '<html><body>{corpo}</body></html>', NULL);

INSERT INTO Usuario (IdPessoa, Nome, Login, Email, Perfil, Matricula, Documento, DocumentoTipo, Senha, Status)
VALUES (1, 'Administrador', 'admin', 'admin@local', 'Administrador', 'admin', '52998224725', 'Cpf', 'admin', 'Ativo');
