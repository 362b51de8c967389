# Builds BrowseSafetly.exe, Update.exe and the stand-ins of stubs/ into bin/ (make), and runs the
# tests under Xvfb with trayer as the system tray (make check).
BIN = bin

all: $(BIN)/libuser32.so $(BIN)/inetcpl.cpl
	xbuild /nologo /v:minimal 001_BrowseSafetly/BrowseSafetly.csproj
	xbuild /nologo /v:minimal 002_Update/Update.csproj

$(BIN)/libuser32.so: stubs/user32/user32.c
	mkdir -p $(BIN)
	gcc -Wall -O2 -shared -fPIC -o $@ $< -lX11 -lpthread

$(BIN)/inetcpl.cpl: stubs/inetcpl/inetcpl.c
	mkdir -p $(BIN)
	gcc -Wall -O2 -o $@ $< -lX11

# HOME is a fresh folder, so that Mono's registry (under $HOME/.mono) starts empty.
check: all
	xbuild /nologo /v:minimal tests/BrowseSafetly.Tests.csproj
	rm -rf $(BIN)/home && mkdir $(BIN)/home
	HOME=$(CURDIR)/$(BIN)/home PATH=$(CURDIR)/$(BIN):$$PATH xvfb-run -a -s "-screen 0 1024x768x24" \
		sh -c 'trayer & sleep 1; nunit-console -nologo -noshadow -noresult $(BIN)/BrowseSafetly.Tests.dll'

.PHONY: all check
