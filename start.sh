#!/bin/bash
# Starts the WAP forum: creates App_Data's SQLite database from the shipped schema
# (CREATE TABLE IF NOT EXISTS, so it is safe every time), then serves the Web Site with
# fastcgi-mono-server4 behind nginx, both on 127.0.0.1, until it is stopped (Ctrl-C or kill).
# Usage: bash start.sh [SITE_DIR] [HTTP_PORT] [FASTCGI_PORT]   (defaults: src/WapForum 8080 9000)
set -e
site=$(cd "${1:-$(dirname "$0")/src/WapForum}" && pwd)
http_port=${2:-8080}
fcgi_port=${3:-9000}
run=$(mktemp -d)
sqlite3 "$site/App_Data/ZoomLa.db" < "$site/App_Data/schema.sql"
cat > "$run/nginx.conf" <<EOF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    uwsgi_temp_path $run/uwsgi;
    scgi_temp_path $run/scgi;
    server {
        listen 127.0.0.1:$http_port;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
    }
}
EOF
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi_port &
mono_pid=$!
nginx -e "$run/error.log" -p "$run" -c "$run/nginx.conf" &
nginx_pid=$!
trap 'kill $mono_pid $nginx_pid 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
echo "serving $site at http://127.0.0.1:$http_port/Wap/WapForum/Default.aspx"
wait
