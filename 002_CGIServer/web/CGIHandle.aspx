<%@ Page Language="C#" AutoEventWireup="true" Inherits="CGIServer.CGIHandle" %>
