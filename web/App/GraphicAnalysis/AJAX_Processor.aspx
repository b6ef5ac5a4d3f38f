<%@ Page Language="C#" AutoEventWireup="false" Inherits="PrireNor.UI.Analysis.CAJAX_Processor, PrireNor.UI.Analysis" %>
