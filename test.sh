#!/usr/bin/env bash
# Builds the suite and runs its tests under Mono inside Xvfb, with the registry of this run (kept
# under HOME) in a temporary folder.
set -e -o pipefail
cd "$(dirname "$0")"
dotnet build GpsSuite.slnx
bash setup.sh
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
HOME="$(mktemp -d)" MONO_IOMAP=all xvfb-run -a mono "$runner" bin/Tests.dll -noshadow -parallel none | tee bin/tests.log
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/tests: \1 passed, \3 failed, \4 skipped/p' bin/tests.log | awk '{ $2 = $2 - $4 - $6; print }'
