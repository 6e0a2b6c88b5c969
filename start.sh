#!/usr/bin/env bash
# Starts the stand-in servers (stubs/Services) and the Planner web app together; Ctrl+C stops both.
# Open http://localhost:5000 once the app says it is listening.
set -e
cd "$(dirname "$0")"
# The sign-in stand-in must be https: make the local development certificate when missing.
dotnet dev-certs https --check --quiet || dotnet dev-certs https --quiet
dotnet run --project stubs/Services &
services=$!
trap 'kill $services 2>/dev/null' EXIT
dotnet run --project 002_RalvovanPlannerInternal
