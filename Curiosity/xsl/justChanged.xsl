<?xml version="1.0" encoding="utf-8"?>
<!-- The short alert of the template providerMailJustChanged: "Just alert, don't create reports". -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/Root/InfoSet">
    <p>The source <b><xsl:value-of select="@label" /></b> has <xsl:value-of select="count(Info[@status != 'unchanged'])" /> new or changed item(s).</p>
  </xsl:template>
</xsl:stylesheet>
