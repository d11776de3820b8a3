<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/root">
    <xsl:variable name="locale" select="LocaleString" />
    <html>
      <head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Send To</title></head>
      <body>
        <p><xsl:value-of select="Mode" />: <xsl:value-of select="Server" /></p>
        <table border="1">
          <tr>
            <th><xsl:value-of select="$locale/@Type" /></th>
            <th><xsl:value-of select="$locale/@Status" /></th>
            <th><xsl:value-of select="$locale/@Start" /></th>
            <th><xsl:value-of select="$locale/@End" /></th>
            <th><xsl:value-of select="$locale/@Bytes" /></th>
            <th><xsl:value-of select="$locale/@fingerprint" /></th>
            <th><xsl:value-of select="$locale/@ObjectID" /></th>
            <th><xsl:value-of select="$locale/@Source" /></th>
            <th><xsl:value-of select="$locale/@Destination" /></th>
            <th><xsl:value-of select="$locale/@Error" /></th>
          </tr>
          <xsl:for-each select="Entry">
            <tr>
              <td><xsl:value-of select="@type" /></td>
              <td><xsl:value-of select="@status" /></td>
              <td><xsl:value-of select="@start" /></td>
              <td><xsl:value-of select="@end" /></td>
              <td><xsl:value-of select="@bytes" /></td>
              <td><xsl:value-of select="@CRC" /></td>
              <td><xsl:value-of select="@objectID" /></td>
              <td><xsl:value-of select="@source" /></td>
              <td><xsl:value-of select="@dest" /></td>
              <td><xsl:value-of select="@error" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
