#!/usr/bin/env bash
# Builds the web site (with its libraries and stand-ins) into BeachOrder/bin, and the SQL Server stand-in.
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$top/BeachOrder/BeachOrder.csproj" -nologo -v q
dotnet build "$top/stubs/SqlServer/SqlServer.csproj" -nologo -v q
