# Settings of the started program: every port it listens on, all on 127.0.0.1.
# Each can be overridden from the environment.
: "${BEACHORDER_HTTP_PORT:=8080}"      # nginx: where clients reach the site
: "${BEACHORDER_FASTCGI_PORT:=9000}"   # fastcgi-mono-server4, behind nginx
export BEACHORDER_HTTP_PORT BEACHORDER_FASTCGI_PORT
