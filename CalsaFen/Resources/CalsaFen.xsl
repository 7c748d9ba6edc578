<?xml version="1.0" encoding="utf-8"?>
<!-- CalsaFen: turns the XML documentation of the projects into one HTML page. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>

  <xsl:template match="/Documentation">
    <html>
      <head>
        <title>Documentation</title>
        <style>
          body { font-family: sans-serif; font-size: 10pt; }
          td, th { border: 1px solid #ccc; padding: 2px 6px; text-align: left; vertical-align: top; }
          table { border-collapse: collapse; margin-bottom: 1em; }
          pre { margin: 0; }
        </style>
      </head>
      <body>
        <h1>Documentation</h1>
        <p><xsl:value-of select="@Product"/>, <xsl:value-of select="@Date"/></p>
        <xsl:apply-templates select="Project"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="Project">
    <h2>Project <xsl:value-of select="@Name"/></h2>
    <p><xsl:value-of select="@FileName"/></p>
    <xsl:apply-templates select="Component"/>
    <xsl:if test="Reference">
      <h3>References</h3>
      <table>
        <tr><th>Name</th><th>Description</th><th>Path</th></tr>
        <xsl:for-each select="Reference">
          <tr><td><xsl:value-of select="@Name"/></td><td><xsl:value-of select="@Description"/></td><td><xsl:value-of select="@Path"/></td></tr>
        </xsl:for-each>
      </table>
    </xsl:if>
  </xsl:template>

  <xsl:template match="Component">
    <h3><xsl:value-of select="@Name"/></h3>
    <table>
      <tr><th>Kind</th><th>Name</th><th>Access</th><th>Declaration</th><th>Comment</th><th>Documentation</th></tr>
      <xsl:apply-templates select="CodeElement"/>
    </table>
  </xsl:template>

  <xsl:template match="CodeElement">
    <tr>
      <td><xsl:value-of select="@Kind"/></td>
      <td><xsl:value-of select="@FullName"/></td>
      <td><xsl:value-of select="@Access"/></td>
      <td><pre><xsl:value-of select="Declaration"/></pre></td>
      <td><xsl:value-of select="Comment"/></td>
      <td><pre><xsl:value-of select="DocComment"/></pre></td>
    </tr>
    <xsl:apply-templates select="CodeElement"/>
  </xsl:template>
</xsl:stylesheet>
