# Settings of the started program: every port it listens on, all on 127.0.0.1.
# Each can be overridden from the environment.
: "${BEACHORDER_HTTP_PORT:=8080}"      # nginx: where clients reach the site
: "${BEACHORDER_FASTCGI_PORT:=9000}"   # fastcgi-mono-server4, behind nginx
: "${BEACHORDER_SQL_PORT:=1433}"       # the SQL Server stand-in; Web.config's "DBEntities" names the same port
: "${BEACHORDER_PG_PORT:=5432}"        # PostgreSQL (Debian's cluster)
: "${BEACHORDER_PG:=Host=127.0.0.1;Port=$BEACHORDER_PG_PORT;Username=beachorder;Password=beachorder;Database=beachorder}"
export BEACHORDER_HTTP_PORT BEACHORDER_FASTCGI_PORT BEACHORDER_SQL_PORT BEACHORDER_PG_PORT BEACHORDER_PG
