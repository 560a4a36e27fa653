@echo off
rem Stand-in installer served by the stand-in update server: it installs nothing.
echo This stand-in installer installs nothing.
pause
