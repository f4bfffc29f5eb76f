<%@ Application Codebehind="Global.asax.cs" Inherits="DoCLite.MvcApplication" Language="C#" %>
