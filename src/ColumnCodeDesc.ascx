<%@ Control Language="C#" %>
<p>A code definition link column refers to a row of a code definition table.</p>
