<%@ Application Codebehind="Global.asax.cs" Inherits="ElteNix.MvcApplication" Language="C#" %>
