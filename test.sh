#!/usr/bin/env bash
# Builds everything (the stand-ins of stubs/ included) and runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DFUupgradeProgrammer.slnx -nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
cd tests/bin/Debug/net48
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" Tests.dll -noshadow -xml TestResults.xml "$@"
