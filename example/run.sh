#!/usr/bin/env bash
# Builds the example and the stand-in for Taobao's seller site, starts the stand-in with its seed
# shop on a loopback port, runs the example through it, and stops the stand-in.
#   bash example/run.sh [--tmall]        (PORT=... to use another port than 18080)
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-18080}
standin=stubs/TaobaoStandIn/bin/Debug/net48
dotnet build example -nologo -v q >/dev/null
dotnet build stubs/TaobaoStandIn -nologo -v q >/dev/null
cert-sync --user --quiet stubs/TaobaoStandIn/standin.pem
mono $standin/TaobaoStandIn.exe "$port" 小店掌柜:secret123 $standin/seed.txt &
pid=$!
trap 'kill $pid' EXIT
for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
http_proxy=http://127.0.0.1:$port MONO_IOMAP=all mono example/bin/Debug/net48/Example.exe 小店掌柜 secret123 "$@"
