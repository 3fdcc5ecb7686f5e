<%@ Application Codebehind="Global.asax.cs" Inherits="Theater_MasterPages.Global" Language="C#" %>
