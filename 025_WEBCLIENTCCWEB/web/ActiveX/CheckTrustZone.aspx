<%@ Page Language="C#" AutoEventWireup="true" Inherits="WEB_CLIENT_CC_WEB.ActiveX.CheckTrustZone" %>
<html>
<body></body>
</html>
