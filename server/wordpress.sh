#!/bin/sh
# Installs what blogSmart! builds, runs and tests with (Debian packages), then starts Debian's
# WordPress on 127.0.0.1:8080 with MariaDB, installed with the account the code uses.
# Safe to run again while it is running.
set -e
PKGS="mono-devel libmono-system-windows-forms4.0-cil xvfb xauth imagemagick curl mariadb-server php-cli php-mysql php-xml wordpress"
dpkg -s $PKGS >/dev/null 2>&1 || { apt-get update -qq; DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $PKGS >/dev/null; }

if ! mariadb -e 'SELECT 1' >/dev/null 2>&1; then
	install -d -o mysql /run/mysqld
	setsid mariadbd --user=mysql --skip-networking >/tmp/mariadb.log 2>&1 &
	until mariadb -e 'SELECT 1' >/dev/null 2>&1; do sleep 1; done
fi
mariadb -e "CREATE DATABASE IF NOT EXISTS wordpress; GRANT ALL ON wordpress.* TO wordpress@localhost IDENTIFIED BY 'wordpress'"
cat >/etc/wordpress/config-default.php <<'PHP'
<?php
define('DB_PASSWORD', 'wordpress');
define('DISABLE_WP_CRON', true);
define('WP_HTTP_BLOCK_EXTERNAL', true);
PHP

if ! curl -s -o /dev/null 127.0.0.1:8080/xmlrpc.php; then
	PHP_CLI_SERVER_WORKERS=4 setsid php -S 127.0.0.1:8080 -t /usr/share/wordpress >/tmp/wordpress.log 2>&1 &
	until curl -s -o /dev/null 127.0.0.1:8080/xmlrpc.php; do sleep 1; done
fi
curl -s -o /dev/null 'http://localhost:8080/wp-admin/install.php?step=2' -d weblog_title=blogSmart -d user_name=admin \
	-d admin_password=PASSWORD -d admin_password2=PASSWORD -d admin_email=admin@example.com -d blog_public=0
