<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>

  <!-- root: controle (data, hora), then one element per form field -->
  <xsl:template match="/root">
    <html>
      <body>
        <p><xsl:value-of select="controle/data"/> <xsl:text> </xsl:text><xsl:value-of select="controle/hora"/></p>
        <table>
          <xsl:for-each select="*[name() != 'controle']">
            <tr>
              <td><xsl:value-of select="name()"/></td>
              <td><xsl:value-of select="."/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
