<%@ WebHandler Language="C#" Class="Theater.DisplayImage" %>
