<?xml version="1.0" encoding="utf-8"?>
<!-- Merges the modem's last full response (its PRL version, cfg 16387) with the PRL files of prldef.xml. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/">
    <xsl:variable name="current" select="//cfg[@id='16387']"/>
    <xsl:if test="not($current)">
      <xsl:message terminate="yes">The modem's PRL version is unknown: click Refresh All and try again.</xsl:message>
    </xsl:if>
    <prl current="{$current}">
      <xsl:for-each select="document('prldef.xml')/body/prlFile">
        <file version="{@version}" carrier="{@carrier}"><xsl:value-of select="."/></file>
      </xsl:for-each>
    </prl>
  </xsl:template>
</xsl:stylesheet>
