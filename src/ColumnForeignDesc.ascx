<%@ Control Language="C#" %>
<p>A foreign key link column refers to a row of another table.</p>
