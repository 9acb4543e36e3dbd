<%@ Application Codebehind="Global.asax.cs" Inherits="Zenrotro.MvcApplication" Language="C#" %>
