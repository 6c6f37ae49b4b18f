<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="WebDriver._Default" %>

<!DOCTYPE html>
<html>
<head>
    <title>Add a person</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            First name: <asp:TextBox ID="txtFirstName" runat="server" /><br />
            Last name: <asp:TextBox ID="txtLastName" runat="server" /><br />
            Date of birth: <asp:TextBox ID="txtDOB" runat="server" /><br />
            <asp:Button ID="Btn_AddPerson" runat="server" Text="Add person" OnClick="AddPerson_Click" />
        </div>
        <asp:Repeater ID="repErrors" runat="server">
            <ItemTemplate>
                <div><%# Eval("PropertyName") %> <%# Eval("Message") %></div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
