#!/usr/bin/env bash
# Starts the replacement services on 127.0.0.1 and the device with the app, its preferences pointed
# at them. Standard input and arguments go to the device (--offline, --data FOLDER).
# PORT chooses the services' port (default 5080).
set -eu
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-5080}
url="http://127.0.0.1:$port"
data="$root/.device"
args=("$@")
for ((i = 0; i < ${#args[@]} - 1; i++)); do [ "${args[i]}" = "--data" ] && data=${args[i+1]}; done

log=$(mktemp)
for p in stubs/Services stubs/Device; do
  dotnet build "$root/$p" -nologo -v q >"$log" 2>&1 || { cat "$log" >&2; exit 1; }
done
rm -f "$log"

dotnet "$root/stubs/Services/bin/Debug/net10.0/Services.dll" "$url" >"$root/.device-services.log" 2>&1 &
services=$!
trap 'kill $services 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
  (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
  kill -0 $services 2>/dev/null || { cat "$root/.device-services.log" >&2; exit 1; }
  sleep 0.2
done

mkdir -p "$data/shared_prefs"
cat >"$data/shared_prefs/eGuardScanner.Preferences.xml" <<XML
<map>
  <string name="IdentityServiceUrl">$url/IDAMService</string>
  <string name="ServiceUrl">$url/eGuardScannerService/api/service/</string>
  <string name="eTruckTrackingServiceUrl">$url/TrackerService/api/service/</string>
</map>
XML

dotnet "$root/stubs/Device/bin/Debug/net10.0/device.dll" --data "$data" "$@" 2>"$root/.device-logcat.log"
