<%@ WebService Language="C#" Class="WellaTor.WebServiceOracle" %>
