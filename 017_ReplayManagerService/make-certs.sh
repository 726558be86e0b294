#!/usr/bin/env bash
# Makes the service's certificates for this machine (none is kept in the repo):
#   RootCert.der  - "Replay Manager Root <host>", the root that signs the two below (the service
#                   installs it in the trusted roots; named by host, as roots are kept by name)
#   RMService.p12 - "Replay Manager Service", naming this host, localhost and 127.0.0.1 (also as a
#                   DNS name: Mono's TLS checks an address given as host name against DNS names only)
#   RMClient.p12  - "Replay Manager Client"
# and, in place of http.sys's SSL binding on Windows, the certificate and key Mono's HttpListener
# serves on the service port: ~/.config/.mono/httplistener/27444.cer and 27444.pvk. The service
# installs RootCert.der in the machine's trusted roots itself (Mono's older store); Mono's TLS
# (btls) reads the newer one, so the root goes into /usr/share/.mono/new-certs/Trust here too.
# Usage: make-certs.sh [OUTDIR]   (default: ../out beside this script). Existing files are kept while
# the trusted root of this host's name is theirs.
set -euo pipefail
out="${1:-$(cd "$(dirname "$0")/.." && pwd)/out}"
port=27444
pass=CERTIFICATE_PASSWORD_PLACEHOLDER
host="$(hostname)"
listener="$HOME/.config/.mono/httplistener"
trust=/usr/share/.mono/new-certs/Trust
mkdir -p "$out" "$listener" "$trust"
out="$(cd "$out" && pwd)" # the files are written from a temporary folder

if [ -f "$out/RootCert.der" ] && [ -f "$out/RMService.p12" ] && [ -f "$out/RMClient.p12" ] && [ -f "$listener/$port.cer" ] && [ -f "$listener/$port.pvk" ] \
    && openssl x509 -inform DER -in "$out/RootCert.der" | cmp -s - "$trust/$(openssl x509 -inform DER -in "$out/RootCert.der" -noout -subject_hash).0"; then
    exit 0
fi

tmp="$(mktemp -d)"
trap 'rm -rf "$tmp"' EXIT
cd "$tmp"

openssl req -x509 -newkey rsa:2048 -nodes -keyout root.key -out root.pem -days 3650 -subj "/CN=Replay Manager Root $host" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null

# Mono's TLS fails with a key whose private exponent or CRT values are shorter than their full
# size (a leading zero byte, some keys in a hundred), so such a key is made again.
short_key() { # key file
    openssl rsa -in "$1" -text -noout | awk '
        function check() { sub(/^00/, "", hex); if (name != "" && length(hex) < (name == "privateExponent:" ? 512 : 256)) short = 1 }
        /^[a-zA-Z]/ { check(); name = ($1 ~ /^(privateExponent|prime1|prime2|exponent1|exponent2|coefficient):$/) ? $1 : ""; hex = ""; next }
        /^ / { gsub(/[ :]/, ""); hex = hex $0 }
        END { check(); exit !short }'
}
make_cert() { # name cn eku san
    while openssl genrsa -out "$1.key" 2048 2>/dev/null; short_key "$1.key"; do :; done
    openssl req -new -key "$1.key" -out "$1.csr" -subj "/CN=$2"
    printf 'basicConstraints=CA:FALSE\nkeyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=%s\n%s\n' "$3" "$4" > "$1.ext"
    openssl x509 -req -in "$1.csr" -CA root.pem -CAkey root.key -CAcreateserial -days 3650 -extfile "$1.ext" -out "$1.pem" 2>/dev/null
    # Mono reads only the older PKCS#12 encryption.
    openssl pkcs12 -export -in "$1.pem" -inkey "$1.key" -certfile root.pem -passout "pass:$pass" \
        -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -out "$1.p12"
}
make_cert service "Replay Manager Service" serverAuth "subjectAltName=DNS:$host,DNS:localhost,IP:127.0.0.1,DNS:127.0.0.1"
make_cert client "Replay Manager Client" clientAuth ""

openssl x509 -in root.pem -outform DER -out "$out/RootCert.der"
cp service.p12 "$out/RMService.p12"
cp client.p12 "$out/RMClient.p12"
cp root.pem "$trust/$(openssl x509 -in root.pem -noout -subject_hash).0"
openssl x509 -in service.pem -outform DER -out "$listener/$port.cer"
openssl rsa -in service.key -outform PVK -pvk-none -out "$listener/$port.pvk" 2>/dev/null
echo "certificates made for $host in $out and $listener"
