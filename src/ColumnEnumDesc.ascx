<%@ Control Language="C#" %>
<p>An enumeration column takes one value of an enumeration collection.</p>
