#!/usr/bin/env bash
# Builds the suite and runs its tests under Mono inside Xvfb, with the registry of this run (kept
# under HOME) in a temporary folder.
set -e
cd "$(dirname "$0")"
dotnet build GpsSuite.slnx
bash setup.sh
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
HOME="$(mktemp -d)" MONO_IOMAP=all xvfb-run -a mono "$runner" bin/Tests.dll -noshadow -parallel none
