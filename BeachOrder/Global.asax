<%@ Application Codebehind="Global.asax.cs" Inherits="BeachOrder.MvcApplication" Language="C#" %>
