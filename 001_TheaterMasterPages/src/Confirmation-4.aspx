<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Confirmation-4.aspx.cs" Inherits="Theater_MasterPages.Confirmation_4" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Confirmation</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>My reservations</h1>
        <asp:ListBox ID="lstMyReservations" runat="server" Rows="8" AutoPostBack="true" OnSelectedIndexChanged="lstMyReservations_SelectedIndexChanged" />
        <p>
            <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" />
            <asp:Button ID="btnChange" runat="server" Text="Change" PostBackUrl="~/Reservation-5.aspx?action=edit" />
            <asp:Button ID="btnAdd" runat="server" Text="Add" PostBackUrl="~/Reservation-5.aspx" />
            <asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
        </p>
        <asp:Label ID="lblConfirm" runat="server" />
    </form>
</body>
</html>
