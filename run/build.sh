#!/usr/bin/env bash
# Builds the web site (with its libraries and stand-ins) into 001_BeachOrder/src/bin.
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$top/001_BeachOrder/src/BeachOrder.csproj" -nologo -v q
