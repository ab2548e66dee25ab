<%@ Page Language="C#" AutoEventWireup="true" Inherits="WEB_CLIENT_CC_WEB.ActiveX.Search" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Web Viewer</title></head>
<body>
    <object data="data:application/x-silverlight-2," type="application/x-silverlight-2" width="100%" height="100%">
      <param name="source" value="../ClientBin/Viewer_SL.xap" />
      <param name="initParams" value="port=<%= PORT %>,id=<%= ID %>,pw=<%= PW %>,ipaddress=<%= IPAddress %>,mode=2,isactivex=1,permission=<%= PERMISSION %>" />
    </object>
</body>
</html>
