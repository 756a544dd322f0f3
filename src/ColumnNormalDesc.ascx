<%@ Control Language="C#" %>
<p>A normal column holds a value of one data type: text, a number, a date.</p>
