#!/usr/bin/env bash
# Starts the SQL Server stand-in: PostgreSQL on 127.0.0.1:5432 as the postgres user, the database
# habitatbde loaded afresh from habitatbde.sql, then the TDS listener on 127.0.0.1:1433 in the
# background. While the listener already answers, it does nothing.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
answers() { (exec 3<>/dev/tcp/127.0.0.1/1433) 2>/dev/null; }
answers && exit 0

# PostgreSQL refuses to run as root; the postgres user must be able to reach its data folder.
data="$here/pgdata"
runuser -u postgres -- test -x "$here" || data=/tmp/habitatbde-pgdata
if [ ! -f "$data/PG_VERSION" ]; then
  mkdir -p "$data" && chown postgres "$data"
  runuser -u postgres -- initdb -D "$data" -U postgres --auth=trust >/dev/null
fi
runuser -u postgres -- pg_ctl status -D "$data" >/dev/null ||
  runuser -u postgres -- pg_ctl start -w -D "$data" -l "$data/server.log" \
    -o "-c listen_addresses=127.0.0.1 -c port=5432 -c unix_socket_directories=''" >/dev/null
export PGOPTIONS="-c client_min_messages=warning"
psql -q -h 127.0.0.1 -U postgres -c "DROP DATABASE IF EXISTS habitatbde" -c "CREATE DATABASE habitatbde"
psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U postgres -d habitatbde -f "$here/habitatbde.sql"

dotnet build "$here" -nologo -v q -clp:NoSummary -o "$here/bin/listener"
nohup dotnet "$here/bin/listener/SqlServer.dll" >"$here/bin/listener.log" 2>&1 &
for _ in $(seq 60); do
  answers && exit 0
  sleep 0.5
done
echo "The SQL Server stand-in does not answer on 127.0.0.1:1433; see $here/bin/listener.log" >&2
exit 1
