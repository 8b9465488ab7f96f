#!/usr/bin/env bash
# ElteNix: ./run.sh start  (serve at http://127.0.0.1:8080/ until Ctrl-C)
#          ./run.sh test   (fresh database, SMTP sink, server, all tests, then stop)
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
mkdir -p run/tmp
export HOME="${HOME:-$ROOT/run}" TMPDIR="$ROOT/run/tmp" MONO_IOMAP=all
PIDS=()

install() {
    local need=""
    for p in mono-complete mono-fastcgi-server4 nginx-light sqlite3; do
        dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
    done
    if [ -n "$need" ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
    fi
    dotnet build src/ElteNix.csproj -nologo -v q
}

newdb() {
    rm -f src/App_Data/ElteNix.db
    sqlite3 src/App_Data/ElteNix.db < src/App_Data/schema.sql
}

stop() {
    for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null || true; done
    wait 2>/dev/null || true
}

serve() {
    fastcgi-mono-server4 --applications=/:"$ROOT/src" --socket=tcp:127.0.0.1:9081 > run/mono.log 2>&1 &
    PIDS+=($!)
    nginx -p "$ROOT/" -c host/nginx.conf &
    PIDS+=($!)
    trap stop EXIT
    for i in $(seq 1 120); do
        curl -s -o /dev/null -f http://127.0.0.1:8080/Security/Login && return 0
        sleep 1
    done
    echo "the server did not answer; see run/mono.log" >&2
    return 1
}

case "${1:-}" in
    start)
        install
        [ -f src/App_Data/ElteNix.db ] || newdb
        serve
        echo "ElteNix is at http://127.0.0.1:8080/ (Ctrl-C stops it)"
        wait
        ;;
    test)
        install
        newdb
        python3 -u -m smtpd -n -c DebuggingServer localhost:25 > run/mail.log 2>&1 &
        PIDS+=($!)
        serve
        ELTENIX_MAIL_LOG="$ROOT/run/mail.log" ELTENIX_DB="$ROOT/src/App_Data/ElteNix.db" dotnet test tests/ElteNix.Tests.csproj
        ;;
    *)
        echo "usage: ./run.sh start|test" >&2
        exit 2
        ;;
esac
