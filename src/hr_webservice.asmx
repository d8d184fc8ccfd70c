<%@ WebService Language="C#" Class="hr_webservice" %>
