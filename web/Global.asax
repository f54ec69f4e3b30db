<%@ Application Inherits="LgInfraConfiguracao.Aplicacao" Language="C#" %>
