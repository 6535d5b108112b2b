#!/usr/bin/env bash
# Runs COMMAND... beside a stand-in for the switching device (stubs/Device), which listens on
# UDP port 30303 at DEVICE_IP=10.200.0.2 in a network namespace of its own, joined to this one
# by a veth pair (10.200.0.1 on this side). Needs root. Exits with the command's exit code.
set -e
ns=switchdevice
stubs=$(cd "$(dirname "$0")" && pwd)
ip link delete sd-host 2>/dev/null || true
ip netns delete $ns 2>/dev/null || true
ip netns add $ns
ip link add sd-host type veth peer name sd-device netns $ns
ip addr add 10.200.0.1/30 dev sd-host
ip link set sd-host up
ip -n $ns addr add 10.200.0.2/30 dev sd-device
ip -n $ns link set sd-device up
ip -n $ns link set lo up
dotnet build -v q -clp:NoSummary -o "$stubs/Device/bin/out" "$stubs/Device"
ip netns exec $ns dotnet "$stubs/Device/bin/out/Device.dll" 30303 &
device=$!
trap 'kill $device; ip link delete sd-host; ip netns delete $ns' EXIT
for i in $(seq 100); do
  ip netns exec $ns ss -Hlun 'sport = :30303' | grep -q . && break
  sleep 0.1
done
export DEVICE_IP=10.200.0.2
set +e
"$@"
