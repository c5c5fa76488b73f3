# AgeCheckPrepareScript of the stand-in site. The first argument names the step.
param($step, $value, $toppagesource)
switch ($step) {
    'nexturl' { $value }
    'headers' { $value['X-Age-Verified'] = '1'; $value }
    'cookies' { 'age_verified=1' }
}
