# ProductCodePrepareScript of the stand-in site: searches the code as given and without its hyphen.
param($code)
$code
if ($code.Contains('-')) { $code.Replace('-', '') }
