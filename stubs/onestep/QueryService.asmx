<%@ WebService Language="C#" Class="QueryService" %>
