-- Schema of the INFRA back end in the SQLite dialect: the tables the EF entities map and the raw SQL names, then indexes and the three views.
-- Text columns are COLLATE NOCASE to keep the case-insensitive comparisons of SQL Server. DATETIME defaults are local time, like GETDATE().

CREATE TABLE Aluno (
    IdPapel INTEGER PRIMARY KEY NOT NULL,
    IdUsuario INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE AprovadorTreinamento (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdDepartamento INTEGER,
    IdCargo INTEGER NOT NULL DEFAULT 0,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    Tipo TEXT COLLATE NOCASE
);

CREATE TABLE AprovadorVaga (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdDepartamento INTEGER,
    IdCargo INTEGER NOT NULL DEFAULT 0,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    Tipo TEXT COLLATE NOCASE
);

CREATE TABLE BannerPaginaInicial (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    UrlLink TEXT COLLATE NOCASE,
    NovaJanela INTEGER NOT NULL DEFAULT 0,
    Padrao INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE BannerRestritoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdBanner INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Cargo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdentificadorCliente TEXT COLLATE NOCASE,
    NivelSalarial REAL,
    IdEmpresa INTEGER NOT NULL DEFAULT 0,
    IdEmpresaCargoNivel INTEGER,
    Ativo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CargoCompetencia (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCompetencia INTEGER,
    IdCargo INTEGER NOT NULL DEFAULT 0,
    IdNivel INTEGER,
    PontuacaoEsperada REAL
);

CREATE TABLE CargoTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCargo INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Nome TEXT COLLATE NOCASE
);

CREATE TABLE CategoriaUnica (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Cor TEXT COLLATE NOCASE,
    IdCategoriaPai INTEGER,
    IdCursoCategoria INTEGER,
    IdConteudoCategoria INTEGER,
    Curso INTEGER NOT NULL DEFAULT 0,
    Conteudo INTEGER NOT NULL DEFAULT 0,
    Origem TEXT COLLATE NOCASE
);

CREATE TABLE CentroCusto (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdentificadorCliente TEXT COLLATE NOCASE,
    IdEmpresa INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CentroCustoTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCentroCusto INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Nome TEXT COLLATE NOCASE
);

CREATE TABLE Cidade (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome TEXT COLLATE NOCASE,
    IdEstado INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Configuracao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Modulo TEXT COLLATE NOCASE,
    Chave TEXT COLLATE NOCASE UNIQUE,
    Valor TEXT COLLATE NOCASE,
    Descricao TEXT COLLATE NOCASE
);

CREATE TABLE ConfiguracaoTemplateEmail (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TemplatePadrao TEXT COLLATE NOCASE,
    Template TEXT COLLATE NOCASE
);

CREATE TABLE ConfiguracoesProduto (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PermitirManterVisibilidadeEmConteudosEmAndamento INTEGER NOT NULL DEFAULT 0,
    PrazoVisibilidadeEmDias INTEGER NOT NULL DEFAULT 0,
    PodeInserirComunicadoDeAlteracaoConteudos INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE ConteudoBase (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Tipo TEXT COLLATE NOCASE,
    Status TEXT COLLATE NOCASE,
    Visibilidade TEXT COLLATE NOCASE,
    Grupo TEXT COLLATE NOCASE,
    DataPublicacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    CompartilharFacebook INTEGER NOT NULL DEFAULT 0,
    IdUsuario INTEGER,
    Identificador TEXT COLLATE NOCASE NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-4' || substr(hex(randomblob(2)), 2) || '-' || substr('89ab', 1 + abs(random()) % 4, 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))))
);

CREATE TABLE ConteudoBaseRestritoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdConteudoBase INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE ConteudoEmail (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome TEXT COLLATE NOCASE,
    Titulo TEXT COLLATE NOCASE,
    Conteudo TEXT COLLATE NOCASE,
    Idioma TEXT COLLATE NOCASE
);

CREATE TABLE Curriculo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AtualizadoEm DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    PalavrasChave TEXT COLLATE NOCASE,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    IdDadosPessoais INTEGER NOT NULL DEFAULT 0,
    IdDadosInternos INTEGER NOT NULL DEFAULT 0,
    IdContato INTEGER NOT NULL DEFAULT 0,
    IdInteresse INTEGER NOT NULL DEFAULT 0,
    IdHistProfInt INTEGER NOT NULL DEFAULT 0,
    IdHistProfExt INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Curso (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CargaHoraria TEXT COLLATE NOCASE,
    ValidadeDoCertificado INTEGER,
    Grupo TEXT COLLATE NOCASE,
    Status TEXT COLLATE NOCASE,
    Visibilidade TEXT COLLATE NOCASE,
    DataDePublicacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    MarcadoParaExclusao INTEGER NOT NULL DEFAULT 0,
    CompartilharFacebook INTEGER NOT NULL DEFAULT 0,
    IdInstituicao INTEGER,
    Identificador TEXT COLLATE NOCASE NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-4' || substr(hex(randomblob(2)), 2) || '-' || substr('89ab', 1 + abs(random()) % 4, 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6)))),
    Tipo TEXT COLLATE NOCASE,
    DeveEmitirCertificado INTEGER NOT NULL DEFAULT 0,
    IdCertificadoPersonalizado INTEGER,
    RenovarCertificado INTEGER NOT NULL DEFAULT 0,
    MesesLiberarRenovacaoAntesDeExpirar INTEGER,
    DataCadastro DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    IdCursoBase INTEGER,
    IdFornecedor INTEGER
);

CREATE TABLE CursoBase (
    Id INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE CursoCategoria (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Cor TEXT COLLATE NOCASE,
    IdCategoriaPai INTEGER
);

CREATE TABLE CursoCategoriaUnica (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    idCurso INTEGER,
    idCategoriaUnica INTEGER
);

CREATE TABLE CursoCursoCategoria (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCurso INTEGER NOT NULL DEFAULT 0,
    IdCursoCategoria INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CursoExtracurricular (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdentificadorCliente TEXT COLLATE NOCASE,
    Nome TEXT COLLATE NOCASE,
    NaoPermitirUsuarioAlterar INTEGER
);

CREATE TABLE CursoExtracurricularCursoCategoria (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCursoExtracurricular INTEGER NOT NULL DEFAULT 0,
    IdCursoCategoria INTEGER,
    IdCategoriaUnica INTEGER,
    IdCursoExtracurricularEspecifico INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CursoExtracurricularEspecifico (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCursoExtracurricular INTEGER NOT NULL DEFAULT 0,
    Identificador INTEGER
);

CREATE TABLE CursoExtracurricularInstrutor (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCursoExtracurricular INTEGER NOT NULL DEFAULT 0,
    IdUsuario INTEGER,
    IdInstrutor INTEGER,
    NomeInstrutor TEXT COLLATE NOCASE,
    IdCursoExtracurricularEspecifico INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CursoIndicadoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCurso INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE CursoResponsavelCurso (
    IdCurso INTEGER NOT NULL,
    IdResponsavelCurso INTEGER NOT NULL,
    PRIMARY KEY (IdCurso, IdResponsavelCurso)
);

CREATE TABLE CursoRestritoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Tipo INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0,
    IdCurso INTEGER
);

CREATE TABLE CustoCursoExtraCurricular (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdMoedaOficial INTEGER NOT NULL DEFAULT 0,
    IdExtracurricularEspecifico INTEGER NOT NULL DEFAULT 0,
    Custo REAL NOT NULL DEFAULT 0
);

CREATE TABLE Departamento (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdentificadorCliente TEXT COLLATE NOCASE,
    IdEmpresa INTEGER NOT NULL DEFAULT 0,
    IdPai INTEGER,
    IdCentroCusto INTEGER,
    Hierarquia TEXT COLLATE NOCASE
);

CREATE TABLE DepartamentoTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdDepartamento INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Nome TEXT COLLATE NOCASE
);

CREATE TABLE Destaque (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Tipo TEXT COLLATE NOCASE,
    IdConteudo INTEGER NOT NULL DEFAULT 0,
    Posicao INTEGER NOT NULL DEFAULT 0,
    Inicio DATETIME,
    Fim DATETIME,
    IdConfiguracoesHome INTEGER
);

CREATE TABLE DestaqueRestritoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdDestaque INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Diretorias (
    IdDepartamento INTEGER NOT NULL,
    IdDiretoria INTEGER NOT NULL,
    PRIMARY KEY (IdDepartamento, IdDiretoria)
);

CREATE TABLE Empresa (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdentificadorCliente TEXT COLLATE NOCASE,
    IdEmpresaTipo INTEGER,
    Status TEXT COLLATE NOCASE
);

CREATE TABLE EmpresaCargoNivel (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdEmpresa INTEGER,
    Prioridade INTEGER,
    IdentificadorCliente TEXT COLLATE NOCASE
);

CREATE TABLE EmpresaCargoNivelTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdEmpresaCargoNivel INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Nome TEXT COLLATE NOCASE
);

CREATE TABLE EmpresaUnidade (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdentificadorCliente TEXT COLLATE NOCASE,
    IdEmpresa INTEGER,
    IdCidade INTEGER
);

CREATE TABLE EmpresaUnidadeTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdEmpresaUnidade INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Nome TEXT COLLATE NOCASE
);

CREATE TABLE Estado (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome TEXT COLLATE NOCASE,
    Sigla TEXT COLLATE NOCASE,
    IdPais INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Faq (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Status TEXT COLLATE NOCASE,
    Tipo TEXT COLLATE NOCASE,
    Visibilidade TEXT COLLATE NOCASE
);

CREATE TABLE FaqRestritoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdFaq INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE FiltroDePublicoAlvo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE ForumSubtema (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Status TEXT COLLATE NOCASE,
    IdForumTema INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE ForumSubtemaRestricao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdRestricao INTEGER NOT NULL DEFAULT 0,
    Tipo TEXT COLLATE NOCASE,
    IdForumSubtema INTEGER
);

CREATE TABLE GlobalizationResources (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ResourceName TEXT COLLATE NOCASE,
    ResourceValue TEXT COLLATE NOCASE,
    CultureName TEXT COLLATE NOCASE
);

CREATE TABLE GrupoAcesso (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Visivel INTEGER NOT NULL DEFAULT 0,
    PodeCadastrarConteudoPublico INTEGER
);

CREATE TABLE GrupoAcessoIndicadoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdGrupoAcesso INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE HistoricoLancamentos (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Identificador INTEGER NOT NULL DEFAULT 0,
    Acao TEXT COLLATE NOCASE,
    Data DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    DataTurma DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    Pontos REAL NOT NULL DEFAULT 0,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    IdUsuarioLogado INTEGER
);

CREATE TABLE Idioma (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Sigla TEXT COLLATE NOCASE
);

CREATE TABLE InscricaoAutomaticaConteudo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TipoConteudo TEXT COLLATE NOCASE,
    IdConteudo INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE InstituicaoExtracurricular (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome TEXT COLLATE NOCASE,
    IdentificadorCliente TEXT COLLATE NOCASE,
    Status TEXT COLLATE NOCASE
);

CREATE TABLE Instrutor (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome TEXT COLLATE NOCASE,
    NomeTratamento TEXT COLLATE NOCASE,
    Status TEXT COLLATE NOCASE,
    Email TEXT COLLATE NOCASE,
    Observacao TEXT COLLATE NOCASE,
    IdUsuario INTEGER
);

CREATE TABLE IntegracaoW3AcervoPDI (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdTreinamentoExterno INTEGER NOT NULL DEFAULT 0,
    TipoTreinamentoExterno TEXT COLLATE NOCASE,
    EnviadoEm DATETIME
);

CREATE TABLE LevantamentoNecessidadeRestritoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdLevantamentoNecessidade INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE MensagemEmailAgendada (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Destinatario TEXT COLLATE NOCASE,
    Assunto TEXT COLLATE NOCASE,
    CorpoDoEmail TEXT COLLATE NOCASE,
    BodyText TEXT COLLATE NOCASE,
    BodyHtml TEXT COLLATE NOCASE,
    BodyCalendar TEXT COLLATE NOCASE,
    EnviarEm DATETIME
);

CREATE TABLE MenuSistemaItem (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Modulo TEXT COLLATE NOCASE,
    ModoDeAbertura TEXT COLLATE NOCASE,
    Tipo TEXT COLLATE NOCASE,
    Status TEXT COLLATE NOCASE,
    Nome TEXT COLLATE NOCASE,
    Url TEXT COLLATE NOCASE,
    Ordem INTEGER NOT NULL DEFAULT 0,
    IdentificadorMenu TEXT COLLATE NOCASE,
    IdMenuPai INTEGER,
    IdAreaSistema INTEGER
);

CREATE TABLE MenuSistemaItemTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Label TEXT COLLATE NOCASE,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    IdMenuSistemaItem INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE MoedasOficiais (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Sigla TEXT COLLATE NOCASE
);

CREATE TABLE OrcamentoPerfil (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdPlanoTreinamento INTEGER,
    IdEmpresa INTEGER,
    IdEmpresaUnidade INTEGER,
    IdDepartamento INTEGER,
    ValorOrcamento REAL,
    OrcamentoReserva INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE OrgaoResponsavel (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Codigo INTEGER,
    Status TEXT COLLATE NOCASE
);

CREATE TABLE OrgaoResponsavelTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdOrgaoResponsavel INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Descricao TEXT COLLATE NOCASE
);

CREATE TABLE Pais (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    CodigoIso TEXT COLLATE NOCASE
);

CREATE TABLE PapelUsuario (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdUsuario INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PortHistoProfiExterno (
    Id INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE PortHistoProfiInterno (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PrincipaisRealizacoesNaEmpresa TEXT COLLATE NOCASE,
    IdUsuario INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PortifolioContato (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Blog TEXT COLLATE NOCASE,
    Site TEXT COLLATE NOCASE,
    Linkedin TEXT COLLATE NOCASE,
    Twitter TEXT COLLATE NOCASE,
    Facebook TEXT COLLATE NOCASE,
    IdUsuario INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PortifolioCursoExtracurricular (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Status TEXT COLLATE NOCASE,
    DataConclusao DATETIME,
    CargaHoraria REAL NOT NULL DEFAULT 0,
    Certificado TEXT COLLATE NOCASE,
    Segmentacao TEXT COLLATE NOCASE,
    Nota REAL,
    Origem TEXT COLLATE NOCASE,
    Nivel TEXT COLLATE NOCASE,
    Tipo TEXT COLLATE NOCASE,
    DataInicio DATETIME,
    DataReteste DATETIME,
    Removido INTEGER NOT NULL DEFAULT 0,
    DataCadastro DATETIME,
    IdUsuarioLogado INTEGER NOT NULL DEFAULT 0,
    IdInstituicaoExtracurricular INTEGER NOT NULL DEFAULT 0,
    IdCursoExtracurricular INTEGER NOT NULL DEFAULT 0,
    IdCurriculo INTEGER,
    IdCursoExtracurricularEspecifico INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PortifolioDadosInternos (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdUsuario INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PortifolioDadosPessoais (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Apelido TEXT COLLATE NOCASE,
    ResumoQualificacoes TEXT COLLATE NOCASE,
    ExisteParentesNaEmpresa INTEGER NOT NULL DEFAULT 0,
    PossibilidadeMudancaCidade INTEGER NOT NULL DEFAULT 0,
    TemPassaporteBrasileiroValido INTEGER NOT NULL DEFAULT 0,
    TemPassaporteEstrangeiroValido INTEGER NOT NULL DEFAULT 0,
    GrauParentesco TEXT COLLATE NOCASE,
    DisponibilidadeParaViajar INTEGER NOT NULL DEFAULT 0,
    AutorizacaoSMS INTEGER NOT NULL DEFAULT 0,
    AutorizacaoNewsletter INTEGER NOT NULL DEFAULT 0,
    IdUsuario INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PortifolioDepoimento (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    IdCurriculo INTEGER NOT NULL DEFAULT 0,
    IdUsuarioCargo INTEGER NOT NULL DEFAULT 0,
    IdAutorCargo INTEGER NOT NULL DEFAULT 0,
    IdAutor INTEGER NOT NULL DEFAULT 0,
    Vinculo TEXT COLLATE NOCASE,
    Depoimento TEXT COLLATE NOCASE,
    Status TEXT COLLATE NOCASE
);

CREATE TABLE PortifolioInteresses (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Aspiracoes TEXT COLLATE NOCASE
);

CREATE TABLE Posicao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdEmpresa INTEGER,
    IdDepartamento INTEGER,
    IdCargo INTEGER,
    IdPai INTEGER,
    Hierarquia TEXT COLLATE NOCASE
);

CREATE TABLE Premio (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Imagem TEXT COLLATE NOCASE,
    CompartilharFacebook INTEGER NOT NULL DEFAULT 0,
    PremioStatus TEXT COLLATE NOCASE,
    Visibilidade TEXT COLLATE NOCASE,
    DataDePublicacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    IdCategoria INTEGER NOT NULL DEFAULT 0,
    Identificador TEXT COLLATE NOCASE NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-4' || substr(hex(randomblob(2)), 2) || '-' || substr('89ab', 1 + abs(random()) % 4, 1) || substr(hex(randomblob(2)), 2) || '-' || hex(randomblob(6))))
);

CREATE TABLE PremioRestritoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdPremio INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PublicoAlvo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdentificadorCliente TEXT COLLATE NOCASE,
    Hierarquia TEXT COLLATE NOCASE,
    IdIdentidadeVisual INTEGER,
    IdPai INTEGER,
    PossuiRegras INTEGER NOT NULL DEFAULT 0,
    Ativo INTEGER NOT NULL DEFAULT 0,
    Visivel INTEGER NOT NULL DEFAULT 0,
    Excluido INTEGER NOT NULL DEFAULT 0,
    Tipo INTEGER NOT NULL DEFAULT 0,
    TipoDeConteudo INTEGER NOT NULL DEFAULT 0,
    ConteudoId INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE PublicoAlvoTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Nome TEXT COLLATE NOCASE
);

CREATE TABLE RegistroComunicadoTrilha (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    IdTrilha INTEGER NOT NULL DEFAULT 0,
    TipoComunicado TEXT COLLATE NOCASE,
    DataCadastro DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    EnviadoEm DATETIME
);

CREATE TABLE RegistroComunicadoTrilhaMandatoria (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdUsuarioLogado INTEGER NOT NULL DEFAULT 0,
    TipoComunicado TEXT COLLATE NOCASE,
    DataCadastro DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    EnviadoEm DATETIME
);

CREATE TABLE RegistroExecucaoRotinas (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NomeRotina TEXT COLLATE NOCASE,
    DataExecucao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    DataFim DATETIME,
    ExecutouSemErros INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE RegraDePublicoAlvo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    PublicoAlvoId INTEGER NOT NULL DEFAULT 0,
    Linha INTEGER NOT NULL DEFAULT 0,
    Tipo INTEGER NOT NULL DEFAULT 0,
    TipoDeValor INTEGER NOT NULL DEFAULT 0,
    Valor TEXT COLLATE NOCASE,
    Mandatorio INTEGER NOT NULL DEFAULT 0,
    InscricaoAutomatica INTEGER NOT NULL DEFAULT 0,
    ConsiderarHierarquia INTEGER NOT NULL DEFAULT 0,
    SeguirVisibilidade INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE ResponsavelCurso (
    IdPapel INTEGER PRIMARY KEY NOT NULL,
    IdUsuario INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE RotinasParametrosDeExecucaoOperacao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    TipoDeOperacao INTEGER NOT NULL DEFAULT 0,
    TipoDeConteudo INTEGER NOT NULL DEFAULT 0,
    IdDoConteudo INTEGER NOT NULL DEFAULT 0,
    Observacao TEXT COLLATE NOCASE,
    Url TEXT COLLATE NOCASE,
    NumeroDeTentativas INTEGER,
    LimiteDeTentativas INTEGER,
    Estado TEXT COLLATE NOCASE,
    MensagemDeExecucao TEXT COLLATE NOCASE,
    DataUltimaAtualizacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    DataCriacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    IdUsuarioLogado INTEGER
);

CREATE TABLE SolicitacaoTreinamento (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    NecessidadeEspecifica TEXT COLLATE NOCASE,
    ComoAjuda TEXT COLLATE NOCASE,
    NomeTreinamento TEXT COLLATE NOCASE,
    DataSolicitacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    ValorPatrocinado REAL,
    ValorTotal REAL,
    StatusCorrente INTEGER NOT NULL DEFAULT 0,
    NiveisDeAprovacao INTEGER NOT NULL DEFAULT 0,
    LocalDoTreinamento TEXT COLLATE NOCASE,
    Cidade TEXT COLLATE NOCASE,
    DataInicio DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    DataFim DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    LinkDoTreinamento TEXT COLLATE NOCASE,
    OutrasInformacoes TEXT COLLATE NOCASE,
    EmailsParaComunicadoFinal TEXT COLLATE NOCASE,
    IdInstituicaoExtracurricular INTEGER,
    IdSolicitanteTreinamento INTEGER,
    IdEmpresa INTEGER
);

CREATE TABLE SolicitacaoTreinamentoEtapa (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Tipo TEXT COLLATE NOCASE,
    IdCargo INTEGER,
    IdDepartamento INTEGER,
    IdPosicao INTEGER,
    IdUsuario INTEGER,
    IdSolicitacaoTreinamento INTEGER
);

CREATE TABLE SolicitacaoVaga (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Salario REAL NOT NULL DEFAULT 0,
    Bonus REAL NOT NULL DEFAULT 0,
    Cargo TEXT COLLATE NOCASE,
    DescricaoTrabalho TEXT COLLATE NOCASE,
    ExperienciaNecessaria TEXT COLLATE NOCASE,
    VagaConfidencial INTEGER NOT NULL DEFAULT 0,
    GrauSupervisao TEXT COLLATE NOCASE,
    StatusCorrente INTEGER NOT NULL DEFAULT 0,
    DataSolicitacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    EmailsParaComunicadoFinal TEXT COLLATE NOCASE,
    IdFormacaoAcademicaNivel INTEGER,
    IdSolicitacaoVagaCondContrat INTEGER NOT NULL DEFAULT 0,
    IdEmpresaUnidade INTEGER NOT NULL DEFAULT 0,
    IdPosicao INTEGER NOT NULL DEFAULT 0,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    IdDepartamento INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE SolicitacaoVagaEtapa (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Tipo TEXT COLLATE NOCASE,
    IdCargo INTEGER,
    IdUsuario INTEGER,
    IdDepartamento INTEGER,
    IdPosicao INTEGER,
    IdSolicitacaoVaga INTEGER
);

CREATE TABLE T_CargoTraducao (
    IdCargo INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Nome TEXT COLLATE NOCASE,
    PRIMARY KEY (IdCargo, IdIdioma)
);

CREATE TABLE T_CategoriaUnicaTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome TEXT COLLATE NOCASE,
    Descricao TEXT COLLATE NOCASE,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    IdCategoriaUnica INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE T_CentroCustoTraducao (
    IdCentroCusto INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Nome TEXT COLLATE NOCASE,
    PRIMARY KEY (IdCentroCusto, IdIdioma)
);

CREATE TABLE T_CursoCategoriaTraducao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdCursoCategoria INTEGER NOT NULL DEFAULT 0,
    IdIdioma INTEGER NOT NULL DEFAULT 0,
    Nome TEXT COLLATE NOCASE
);

CREATE TABLE T_DepartamentoTraducao (
    IdDepartamento INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Nome TEXT COLLATE NOCASE,
    PRIMARY KEY (IdDepartamento, IdIdioma)
);

CREATE TABLE T_EmpresaCargoNivelTraducao (
    IdEmpresaCargoNivel INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Nome TEXT COLLATE NOCASE,
    PRIMARY KEY (IdEmpresaCargoNivel, IdIdioma)
);

CREATE TABLE T_EmpresaTraducao (
    IdEmpresa INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Nome TEXT COLLATE NOCASE,
    PRIMARY KEY (IdEmpresa, IdIdioma)
);

CREATE TABLE T_EmpresaUnidadeTraducao (
    IdEmpresaUnidade INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Nome TEXT COLLATE NOCASE,
    PRIMARY KEY (IdEmpresaUnidade, IdIdioma)
);

CREATE TABLE T_OrgaoResponsavelTraducao (
    IdOrgaoResponsavel INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Descricao TEXT COLLATE NOCASE,
    PRIMARY KEY (IdOrgaoResponsavel, IdIdioma)
);

CREATE TABLE T_PaisTraducao (
    IdPais INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Nome TEXT COLLATE NOCASE,
    PRIMARY KEY (IdPais, IdIdioma)
);

CREATE TABLE T_TrilhaEscolaTraducao (
    IdTrilhaEscola INTEGER NOT NULL,
    IdIdioma INTEGER NOT NULL,
    Titulo TEXT COLLATE NOCASE,
    Descricao TEXT COLLATE NOCASE,
    PRIMARY KEY (IdTrilhaEscola, IdIdioma)
);

CREATE TABLE Trilha (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Tipo TEXT COLLATE NOCASE,
    Simbolo TEXT COLLATE NOCASE,
    Conquistados INTEGER NOT NULL DEFAULT 0,
    Status TEXT COLLATE NOCASE,
    Visibilidade TEXT COLLATE NOCASE,
    IdTrilhaEscola INTEGER NOT NULL DEFAULT 0,
    ValidadeDoCertificado INTEGER,
    TotalSubTrilhas INTEGER NOT NULL DEFAULT 0,
    EnviarComunicadoInscricao INTEGER NOT NULL DEFAULT 0,
    EnviarComunicadoInativacao INTEGER NOT NULL DEFAULT 0,
    EnviarComunicadoAtualizacao INTEGER NOT NULL DEFAULT 0,
    EnviarComunicadoVisibilidade INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE TrilhaEmpresa (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdTrilha INTEGER NOT NULL DEFAULT 0,
    IdEmpresa INTEGER
);

CREATE TABLE TrilhaEmpresaCargo (
    IdTrilhaEmpresa INTEGER NOT NULL,
    IdCargo INTEGER NOT NULL,
    PRIMARY KEY (IdTrilhaEmpresa, IdCargo)
);

CREATE TABLE TrilhaEmpresaDepartamento (
    IdTrilhaEmpresa INTEGER NOT NULL,
    IdDepartamento INTEGER NOT NULL,
    PRIMARY KEY (IdTrilhaEmpresa, IdDepartamento)
);

CREATE TABLE TrilhaEmpresaIndicadoPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdTrilhaEmpresa INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE TrilhaEscola (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    DataCadastro DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    Imagem TEXT COLLATE NOCASE
);

CREATE TABLE TrilhaRestritaPara (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdTrilha INTEGER NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Usuario (
    IdPessoa INTEGER PRIMARY KEY AUTOINCREMENT,
    IdPosicao INTEGER,
    Nome TEXT COLLATE NOCASE,
    Login TEXT COLLATE NOCASE,
    Email TEXT COLLATE NOCASE,
    Sexo TEXT COLLATE NOCASE,
    DataAdmissao DATETIME,
    DataDemissao DATETIME,
    Perfil TEXT COLLATE NOCASE,
    Matricula TEXT COLLATE NOCASE,
    IdPais INTEGER,
    IdEmpresaUnidade INTEGER,
    Documento TEXT COLLATE NOCASE,
    DocumentoTipo TEXT COLLATE NOCASE,
    Senha TEXT COLLATE NOCASE,
    Status TEXT COLLATE NOCASE,
    IdOrgaoResponsavel INTEGER
);

CREATE TABLE UsuarioHierarquiaLMS (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    IdLiderImediato INTEGER,
    NomeUsuario TEXT COLLATE NOCASE,
    Hierarquia TEXT COLLATE NOCASE
);

CREATE TABLE UsuarioLogadoPodeVer (
    IdUsuarioLogado INTEGER NOT NULL,
    IdUsuario INTEGER NOT NULL,
    PRIMARY KEY (IdUsuarioLogado, IdUsuario)
);

CREATE TABLE UsuarioPublicoAlvo (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    -- INT, read back as Int32 like SQL Server's int: PublicoAlvoService reads it through a dynamic row.
    IdUsuario INT NOT NULL DEFAULT 0,
    IdPublicoAlvo INTEGER NOT NULL DEFAULT 0,
    DataFinal DATETIME,
    DataInicial DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    VinculadoAConteudo INTEGER NOT NULL DEFAULT 0,
    InseridoPorEspecifico INTEGER NOT NULL DEFAULT 0,
    SeguirVisibilidade INTEGER NOT NULL DEFAULT 0,
    FoiTratado INTEGER NOT NULL DEFAULT 0,
    PrazoVisibilidadeEmDias INTEGER
);

CREATE TABLE UsuariosTrilha (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Ativo INTEGER NOT NULL DEFAULT 0,
    InscritoEm DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    DataConclusao DATETIME,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    IdTrilha INTEGER NOT NULL DEFAULT 0,
    Status TEXT COLLATE NOCASE,
    Progresso REAL NOT NULL DEFAULT 0,
    VinculadoAutomaticamente INTEGER NOT NULL DEFAULT 0,
    EhHistorico INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE AuditoriaSistema (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    Modulo INTEGER NOT NULL DEFAULT 0,
    TipoConteudo INTEGER NOT NULL DEFAULT 0,
    IdConteudo INTEGER NOT NULL DEFAULT 0,
    Acao INTEGER NOT NULL DEFAULT 0,
    IdUsuario INTEGER NOT NULL DEFAULT 0,
    Descricao TEXT COLLATE NOCASE,
    Data DATETIME NOT NULL DEFAULT (datetime('now','localtime'))
);

-- Staging rows written by SqlBulkCopy (Id = UsuarioPublicoAlvo.Id, Guid = batch) and deleted by Guid.
CREATE TABLE UsuarioPublicoAlvoTemporario (
    Id INTEGER NOT NULL,
    Guid TEXT COLLATE NOCASE
);

-- Named only by dead code in PublicoAlvoService (UpdateRegistroDaTarefaInformacaoNoBanco, BuscarTarefa).
CREATE TABLE TarefasInformacao (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    IdUsuario INTEGER,
    Parametros TEXT COLLATE NOCASE,
    Estado INTEGER NOT NULL DEFAULT 0,
    DataCriacao DATETIME NOT NULL DEFAULT (datetime('now','localtime')),
    DataAtualizacao DATETIME,
    MensagemDeExecucao TEXT COLLATE NOCASE
);

CREATE INDEX IX_UsuarioPublicoAlvoTemporario_Guid ON UsuarioPublicoAlvoTemporario (Guid);
CREATE INDEX IX_UsuarioPublicoAlvo_IdPublicoAlvo ON UsuarioPublicoAlvo (IdPublicoAlvo, DataFinal);
CREATE INDEX IX_UsuarioPublicoAlvo_IdUsuario ON UsuarioPublicoAlvo (IdUsuario);
CREATE INDEX IX_PublicoAlvo_Hierarquia ON PublicoAlvo (Hierarquia);
CREATE INDEX IX_PublicoAlvo_IdPai ON PublicoAlvo (IdPai);
CREATE INDEX IX_RegraDePublicoAlvo_PublicoAlvoId ON RegraDePublicoAlvo (PublicoAlvoId);
CREATE INDEX IX_Departamento_IdPai ON Departamento (IdPai);
CREATE INDEX IX_CargoTraducao_IdCargo ON CargoTraducao (IdCargo, IdIdioma);
CREATE INDEX IX_DepartamentoTraducao_IdDepartamento ON DepartamentoTraducao (IdDepartamento, IdIdioma);
CREATE INDEX IX_EmpresaCargoNivelTraducao_IdEmpresaCargoNivel ON EmpresaCargoNivelTraducao (IdEmpresaCargoNivel, IdIdioma);
CREATE INDEX IX_EmpresaUnidadeTraducao_IdEmpresaUnidade ON EmpresaUnidadeTraducao (IdEmpresaUnidade, IdIdioma);
CREATE INDEX IX_GlobalizationResources_ResourceName ON GlobalizationResources (ResourceName, CultureName);
CREATE INDEX IX_Usuario_Login ON Usuario (Login);
CREATE INDEX IX_Usuario_IdPosicao ON Usuario (IdPosicao);

-- One row per user and language, users without a position included with IdPosicao = 0. Id = IdPessoa * 1000 + IdIdioma keeps the EF key unique.
CREATE VIEW DadosDaPosicao_VW AS
SELECT
    u.IdPessoa * 1000 + i.Id AS Id,
    COALESCE(u.IdPosicao, 0) AS IdPosicao,
    u.IdPessoa AS IdPessoa,
    u.Nome AS Nome,
    i.Id AS IdIdioma,
    COALESCE(p.IdEmpresa, 0) AS IdEmpresa,
    (SELECT t.Nome FROM T_EmpresaTraducao t WHERE t.IdEmpresa = p.IdEmpresa AND t.IdIdioma = i.Id) AS Empresa,
    p.IdDepartamento AS IdDepartamento,
    (SELECT t.Nome FROM T_DepartamentoTraducao t WHERE t.IdDepartamento = p.IdDepartamento AND t.IdIdioma = i.Id) AS Departamento,
    p.IdCargo AS IdCargo,
    (SELECT t.Nome FROM T_CargoTraducao t WHERE t.IdCargo = p.IdCargo AND t.IdIdioma = i.Id) AS Cargo,
    d.IdCentroCusto AS IdCentroCusto,
    (SELECT t.Nome FROM T_CentroCustoTraducao t WHERE t.IdCentroCusto = d.IdCentroCusto AND t.IdIdioma = i.Id) AS CentroCusto,
    c.IdEmpresaCargoNivel AS IdEmpresaCargoNivel,
    (SELECT t.Nome FROM T_EmpresaCargoNivelTraducao t WHERE t.IdEmpresaCargoNivel = c.IdEmpresaCargoNivel AND t.IdIdioma = i.Id) AS NiveDeCargo,
    (SELECT MIN(dr.IdDiretoria) FROM Diretorias dr WHERE dr.IdDepartamento = p.IdDepartamento) AS IdDiretoria,
    (SELECT t.Nome FROM T_DepartamentoTraducao t WHERE t.IdIdioma = i.Id AND t.IdDepartamento = (SELECT MIN(dr.IdDiretoria) FROM Diretorias dr WHERE dr.IdDepartamento = p.IdDepartamento)) AS Diretoria,
    d.Hierarquia AS HierarquiaDepartamento,
    u.Status AS Status,
    eu.IdCidade AS IdCidade,
    ci.Nome AS CidadeNome,
    ci.IdEstado AS IdEstado,
    es.Nome AS NomeEstado,
    u.Sexo AS Sexo,
    u.Perfil AS Perfil,
    u.IdPais AS IdPais,
    (SELECT t.Nome FROM T_PaisTraducao t WHERE t.IdPais = u.IdPais AND t.IdIdioma = i.Id) AS PaisNome,
    u.DataAdmissao AS DataAdmissao,
    u.Login AS Login,
    u.Matricula AS Matricula,
    u.IdEmpresaUnidade AS IdEmpresaUnidade,
    (SELECT t.Nome FROM T_EmpresaUnidadeTraducao t WHERE t.IdEmpresaUnidade = u.IdEmpresaUnidade AND t.IdIdioma = i.Id) AS EmpresaUnidade,
    u.Documento AS Documento,
    u.DocumentoTipo AS DocumentoTipo
FROM Usuario u
CROSS JOIN Idioma i
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN Departamento d ON d.Id = p.IdDepartamento
LEFT JOIN Cargo c ON c.Id = p.IdCargo
LEFT JOIN EmpresaUnidade eu ON eu.Id = u.IdEmpresaUnidade
LEFT JOIN Cidade ci ON ci.Id = eu.IdCidade
LEFT JOIN Estado es ON es.Id = ci.IdEstado;

-- Tree path of each audience: the titles (IdentificadorCliente) from the root down to the audience, joined by a caret, the separator PublicoAlvoSimplificado splits on.
CREATE VIEW VW_ArvorePublico AS
WITH RECURSIVE arvore (Id, Hierarquia, Caminho) AS (
    SELECT pa.Id, COALESCE(pa.IdentificadorCliente, ''), '/' || pa.Id || '/'
    FROM PublicoAlvo pa
    WHERE pa.IdPai IS NULL OR pa.IdPai NOT IN (SELECT Id FROM PublicoAlvo)
    UNION ALL
    SELECT f.Id, a.Hierarquia || '^' || COALESCE(f.IdentificadorCliente, ''), a.Caminho || f.Id || '/'
    FROM PublicoAlvo f
    JOIN arvore a ON f.IdPai = a.Id
    WHERE instr(a.Caminho, '/' || f.Id || '/') = 0
)
SELECT Id, Hierarquia FROM arvore;

CREATE VIEW VW_RotinasParametrosDeExecucaoOperacao AS
SELECT
    r.Id AS Id,
    CASE r.TipoDeOperacao
        WHEN 0 THEN 'ProcessamentoDePublicoAlvoPosEdicaoDeConteudo'
        WHEN 1 THEN 'AtualizeHierarquiaDePublicoAlvo'
        WHEN 2 THEN 'ChamadaDeExecucaoGeral'
        WHEN 3 THEN 'InscricaoAutomatica'
        WHEN 4 THEN 'ChamadaDeExecucaoGeralRotina'
        WHEN 5 THEN 'ChamadaDeExecucaoPublicoAlvo'
        WHEN 6 THEN 'ComunicadosPosEdicao'
        WHEN 7 THEN 'AlgoritmoSelecaoPublicosVinculados'
        WHEN 8 THEN 'ReprovacaoPorPrazo'
        WHEN 99 THEN 'Todos'
        ELSE CAST(r.TipoDeOperacao AS TEXT)
    END AS TipoOperacao,
    CASE r.TipoDeConteudo
        WHEN 0 THEN 'Nenhum'
        WHEN 1 THEN 'CursoOnline'
        WHEN 2 THEN 'CursoPresencial'
        WHEN 3 THEN 'Avaliacao'
        WHEN 4 THEN 'Pesquisa'
        WHEN 5 THEN 'Artigo'
        WHEN 6 THEN 'Video'
        WHEN 7 THEN 'Link'
        WHEN 8 THEN 'Arquivo'
        WHEN 9 THEN 'Audio'
        WHEN 10 THEN 'GaleriaDeFotos'
        WHEN 11 THEN 'PublicoAlvo'
        WHEN 12 THEN 'Faq'
        WHEN 13 THEN 'Premio'
        WHEN 14 THEN 'Trilhas'
        WHEN 15 THEN 'ForumSubtema'
        WHEN 16 THEN 'GrupoAcesso'
        WHEN 17 THEN 'Destaque'
        WHEN 18 THEN 'LevantamentoNecessidade'
        ELSE CAST(r.TipoDeConteudo AS TEXT)
    END AS TipoConteudo,
    r.IdDoConteudo AS ConteudoId,
    r.Estado AS Estado,
    r.DataCriacao AS DataCriacao,
    r.DataUltimaAtualizacao AS DataUltimaAtualizacao,
    r.MensagemDeExecucao AS MensagemDeExecucao
FROM RotinasParametrosDeExecucaoOperacao r;
