# TitleInfoPrepareScript of the stand-in site: drops a leading 【...】 tag from the title.
param($t)
$t.title = $t.title -replace '^【[^】]*】\s*', ''
$t
