<%@ Page Language="C#" AutoEventWireup="true" Inherits="WEB_CLIENT_CC_WEB.About" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>About</title></head>
<body>
  <form id="form1" runat="server">
    <p>Version <%= ver %> (<%= buildTime %>)</p>
  </form>
</body>
</html>
