#!/usr/bin/env bash
# Builds everything, starts the program with its stand-ins, runs the tests against it, stops it.
set -eu
here=$(cd "$(dirname "$0")" && pwd); top=$(dirname "$here")
. "$here/settings.sh"
bash "$here/build.sh"
trap 'bash "$here/stop.sh"' EXIT
bash "$here/start.sh"
dotnet test "$top/tests/BeachOrder.Tests" -nologo
