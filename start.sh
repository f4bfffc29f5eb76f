#!/bin/bash
# Starts DoCLite: nginx in front of fastcgi-mono-server4 (in place of IIS), moto_server standing
# in for Amazon EC2, and a pyftpdlib FTP server for the benchmark results, all on loopback.
# Usage: ./start.sh [site folder]   (the site folder defaults to src/, built with dotnet build)
# Ports and the writable run folder can be set with PORT, FASTCGI_PORT, EC2_PORT and RUN_DIR.
# The FTP server's port, user and password come from the site's Web.config.
set -e
SITE=$(cd "${1:-$(dirname "$0")/src}" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
EC2_PORT=${EC2_PORT:-5000}
RUN_DIR=${RUN_DIR:-/tmp/doclite}
mkdir -p "$RUN_DIR/ftp" "$RUN_DIR/nginx"

setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" "$SITE/Web.config"; }
FTP_SERVER=$(setting FTPServer)
FTP_PORT=${FTP_SERVER##*:}

command -v moto_server > /dev/null || PATH=$HOME/.pyenv/shims:$PATH   # moto, installed with pip
trap 'kill $(jobs -p) 2>/dev/null' EXIT
trap 'exit 0' INT TERM

moto_server -H 127.0.0.1 -p "$EC2_PORT" > "$RUN_DIR/moto.log" 2>&1 &
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -u "$(setting FtpUser)" -P "$(setting FtpPassword)" \
    -d "$RUN_DIR/ftp" -w > "$RUN_DIR/ftp.log" 2>&1 &
AWS_ENDPOINT_URL_EC2=http://127.0.0.1:$EC2_PORT fastcgi-mono-server4 /applications=/:"$SITE"/ \
    /socket=tcp:127.0.0.1:"$FASTCGI_PORT" > "$RUN_DIR/fastcgi.log" 2>&1 &

cat > "$RUN_DIR/nginx/nginx.conf" <<EOF
daemon off;
pid $RUN_DIR/nginx/nginx.pid;
error_log $RUN_DIR/nginx/error.log;
events { }
http {
    access_log $RUN_DIR/nginx/access.log;
    client_body_temp_path $RUN_DIR/nginx/body;
    fastcgi_temp_path $RUN_DIR/nginx/fastcgi;
    proxy_temp_path $RUN_DIR/nginx/proxy;
    uwsgi_temp_path $RUN_DIR/nginx/uwsgi;
    scgi_temp_path $RUN_DIR/nginx/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE;
        location / {
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
EOF
nginx -c "$RUN_DIR/nginx/nginx.conf" -e "$RUN_DIR/nginx/error.log" &
echo "DoCLite serves http://127.0.0.1:$PORT/ (logs in $RUN_DIR)"
wait
