<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Confirmation.aspx.cs" Inherits="Theater.Confirmation" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Confirmation</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Your reservation</h1>
        <p><asp:Label ID="lblReservation" runat="server" /></p>
        <asp:Button ID="btnChange" runat="server" Text="Change" PostBackUrl="~/Reservation-3.aspx" />
        <asp:Button ID="btnConfirm" runat="server" Text="Confirm" OnClick="btnConfirm_Click" />
        <p><asp:Label ID="lblConfirm" runat="server" /></p>
    </form>
</body>
</html>
