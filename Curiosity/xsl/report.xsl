<?xml version="1.0" encoding="utf-8"?>
<!-- The report of a mail provider: the source's items, each with its status (new, changed, unchanged). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/Root/InfoSet">
    <html>
      <body>
        <h2><xsl:value-of select="@label" /></h2>
        <table border="1">
          <xsl:for-each select="Info">
            <tr>
              <td><xsl:value-of select="@status" /></td>
              <xsl:for-each select="*">
                <td><xsl:value-of select="." /></td>
              </xsl:for-each>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
