#!/usr/bin/env bash
# Starts the insurer API stand-in in the background, then the app on the stand-in phone; the API
# stops when the phone does. Phone commands come from the keyboard, or from a file: ./run.sh < cmds
set -euo pipefail
cd "$(dirname "$0")"
export OBTERIO_API="${OBTERIO_API:-http://localhost:5080/}"
dotnet build stubs/InsurerApi -v q -nologo >/dev/null
dotnet build stubs/Phone -v q -nologo >/dev/null
dotnet stubs/InsurerApi/bin/Debug/net10.0/InsurerApi.dll > insurer-api.log 2>&1 &
api=$!
trap 'kill $api 2>/dev/null' EXIT
until curl -s -o /dev/null "$OBTERIO_API"; do sleep 0.3; done
dotnet run --project stubs/Phone --no-build
